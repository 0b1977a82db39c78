/// <summary>
/// The setting a Settings.onSet call reports as changed.
/// </summary>
public enum SettingType
{
	Music,
	Sfx,
}
