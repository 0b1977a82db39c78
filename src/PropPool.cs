using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the prop pools. In Start every child prop is cloned cloneCountWhenPooled times (clones
/// sit beside their original under the same parent), and each prop then gets a Pooled component
/// that records its home placement. A subclass takes props out of _props (clearing
/// pooled.isInPool) and ReturnProp puts them back.
/// </summary>
public abstract class PropPool<T> : MyMonoBehaviour where T : Prop
{
	protected List<T> _props;

	private bool _gfxActive = true;

	protected override void Awake()
	{
		base.Awake();
	}

	protected virtual void Start()
	{
		List<T> authoredProps = GetComponentsInChildren<T>().ToList();
		foreach (T prop in authoredProps) {
			for (int i = 0; i < prop.cloneCountWhenPooled; i++) {
				T clone = Instantiate(prop) as T;
				// Keep the original's name rather than Instantiate's "(Clone)" suffix.
				clone.name = prop.name;
				clone.parent = prop.parent;
				clone.localPosition = prop.localPosition;
				clone.localRotation = prop.localRotation;
			}
		}

		// Collected again after cloning so the list holds originals and clones alike.
		_props = GetComponentsInChildren<T>().ToList();
		foreach (T prop in _props) {
			// Pooled.Awake runs here and records the prop's home placement under the pool.
			prop.pooled = prop.gameObject.AddComponent<Pooled>();
		}
	}

	/// <summary>
	/// Puts a prop taken from this pool back in its home placement and marks it free.
	/// </summary>
	public void ReturnProp(T prop)
	{
		Pooled pooled = prop.pooled;
		prop.parent = pooled.parentWhenInPool;
		prop.localPosition = pooled.localPositionWhenInPool;
		prop.localRotation = pooled.localRotationWhenInPool;
		pooled.isInPool = true;
	}

	/// <summary>
	/// Development aid: hides or shows the graphics of every pooled prop, alternately.
	/// </summary>
	protected void DevToggleGfxActive()
	{
		_gfxActive = !_gfxActive;
		foreach (T prop in _props) {
			if (prop.gfx != null) {
				prop.gfx.gameObject.SetActive(_gfxActive);
			}
		}
	}
}
