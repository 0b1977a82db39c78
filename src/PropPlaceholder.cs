/*
 * Empty virtual lifecycle hooks that subclasses override; the base class does nothing.
 */
using UnityEngine;

public abstract class PropPlaceholder : MyMonoBehaviour 
{
	protected override void Awake ()
	{
		base.Awake ();
	}

  public virtual void OnChunkSpawned (Chunk chunk) {
  }

  public virtual void PrepareForUse () {
  }

  public virtual void Step (float deltaTime) {
  }

  public virtual void Finished () {
	}
}
