// Stand-in for the Prime31 Vungle Android plugin's ad orientation (VungleAdOrientation): converts implicitly from any enum value with the plugin's names (AutoRotate, MatchVideo), such as the game's own orientation setting.
using System;

public struct VungleAdOrientation
{
	private readonly string _name;

	private VungleAdOrientation( string name )
	{
		_name = name;
	}

	public static implicit operator VungleAdOrientation( Enum orientation )
	{
		return new VungleAdOrientation( orientation.ToString() );
	}

	/// <summary>The name of the enum value it was made from.</summary>
	public override string ToString()
	{
		return _name;
	}
}
