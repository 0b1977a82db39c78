/// <summary>
/// The input layers MyInput keeps on its stack; only TouchBoxes in the topmost layer receive
/// touches. UI is the bottom layer and the default for a TouchBox.
/// </summary>
public enum InputLayer
{
	UI = 0,
	Popup,
	Reward,
	TextEntry
}
