// Stand-in for the Prime31 Play Game Services plugin's player record (GPGPlayerInfo).
public class GPGPlayerInfo
{
	public string playerId;
	public string name;
	public string avatarUri;
	public string avatarUriHiRes;
}
