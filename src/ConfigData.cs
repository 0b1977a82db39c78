using System;

/// <summary>
/// A section of Config, read from the data text of its name. Init runs once the text has been
/// deserialized (or on a default section when the text is missing).
/// </summary>
[Serializable]
public abstract class ConfigData
{
	public abstract void Init();
}
