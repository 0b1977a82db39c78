/// <summary>
/// The kind of a scenery prop, by which SceneryPropPool hands props out. Background props sit
/// behind a whole chunk; T2 props stand over the road, so chunks that have them are kept away
/// from the shuttle.
/// </summary>
public enum SceneryPropType
{
	Unknown = 0,
	Background,
	T2
}
