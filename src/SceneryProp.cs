using UnityEngine;

/// <summary>
/// Pooled scenery beside the road, handed to a chunk's SceneryPropPlaceholder or, for a
/// background prop, to the chunk itself.
/// </summary>
public class SceneryProp : Prop
{
	public SceneryPropType type;
	/// <summary>
	/// A background prop with this set is turned by a random angle each time it is placed.
	/// </summary>
	public bool backgroundCanRotate180;
	/// <summary>
	/// Set on crossroads; CurrentGame counts them when they reach the player.
	/// </summary>
	public bool isCrossroads;
}
