/// <summary>
/// The kind of a track chunk (Chunk.type, set on the chunk prefabs). Unknown is the one value no
/// chunk is pooled under; ChunkManager moves through the others as the run goes on.
/// </summary>
public enum ChunkType
{
	Unknown = 0,
	StartTutorial,
	StartNormal,
	Tutorial,
	Slow,
	SlowToMediumTransition,
	Medium,
	MediumToFastTransition,
	Fast,
	StigBegin,
	Stig,
	StigEasy,
	StigEnd,
	Shuttle
}
