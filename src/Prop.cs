/*
 * The base class for pooled props. It raises optional per-instance callbacks on PrepareForUse and
 * Finished. It raises the static onHitZero once per use, when the prop's z first reaches zero or
 * below, and PrepareForUse re-arms that. The id defaults to the object's hash code and can be
 * reassigned.
 */
using System;
using UnityEngine;

public abstract class Prop : MyMonoBehaviour 
{
	public static Action <Prop> onHitZero;
	
	public Action onPrepareForUse;
	public Action onFinished;

	public int cloneCountWhenPooled;

	private Pooled _pooled;
	public Pooled pooled { get { return _pooled; } set { _pooled = value; } }
	public bool isPooled { get { return (_pooled != null); } }
	public bool isInPool { get { return _pooled.isInPool; } }

	public int id { get; set; }
	public bool hitZero { get; private set; }

	public PropGfx gfx { get; private set; }

	protected override void Awake ()
	{
		base.Awake ();
		
		gfx = GetComponentInChildren <PropGfx>();
		id = this.GetHashCode ();
		hitZero = false;
	}

  public virtual void PrepareForUse () {
		if (null != onPrepareForUse) {
			onPrepareForUse ();
		}
		
		hitZero = false;
	}

  public virtual void Step (float deltaTime) {
		if (!hitZero) {
			if (position.z <= 0f) {
				hitZero = true;
				
				if (null != onHitZero) {
					onHitZero(this);
				}
			}
		}
	}

  public virtual void Finished () {
		if (null != onFinished) {
			onFinished();
		}
	}
}
