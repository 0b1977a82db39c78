/*
 * Fills the stats tab with the player's name and picture, the current and maximum multiplier,
 * lifetime counters, and a build version string. Start builds the version text once and gives the
 * picture its own material. It also subscribes to picture-cache events. Paint reads everything
 * fresh from persisted data and the managers. It runs on each Show, and again when a profile
 * picture finishes caching while the tab is active.
 */
using UnityEngine;
using Toolbox;

public class StatsTab : UITab
{
	public SpriteMesh playerPic;
	public SpriteMeshGlyphExt playerName;
	public SpriteMeshGlyphExt underStar;
	public SpriteMeshGlyphExt multiplierLabel;
	public SpriteMeshGlyphExt numerator;
	public SpriteMeshGlyphExt denominator;

	public SpriteMeshGlyphExt[] lhs;
	public SpriteMeshGlyphExt[] rhs;
	
	public SpriteMeshGlyphExt versionText;
	
	/// <summary>
	/// These constants are indices into rhs, so rhs needs at least eight entries; the row order in
	/// the scene must match these indices.
	/// </summary>
	static readonly int HS = 0; // Highest score
	static readonly int MNC = 1; // Maximum nuts collected
	static readonly int TGP = 2; // Total games played	
	static readonly int TN = 3; // Total nuts
	static readonly int MS = 4; // Mission sets
	static readonly int DM = 5; // Daily missions
	static readonly int H = 6; // Drivers
	static readonly int C = 7; // Car Collection

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		
		// Version
		
		string appVersion = null;
		string liveOrTestVersion = null;
		string dataDownloadVersion = null;

		// appVersion		
		
		appVersion = "0.0";
		
		// liveOrTestVersion
		
		liveOrTestVersion = "0000000000";
		
		// dataDownloadVersion
		
		if (DataDownload.instance != null && DataDownload.instance.isValid == true)
		{
			dataDownloadVersion = DataDownload.instance.GetVersion();
		}
		
		if (dataDownloadVersion == null)
		{
			dataDownloadVersion = "0000000000";
		}

		// Example: with no valid data download and a test build, this yields
		// "v0.0-0000000000-0000000000-T"; a live build ends in "L".
		UIHelper.SetText(versionText, string.Format("v{0}-{1}-{2}-{3}", appVersion, liveOrTestVersion, dataDownloadVersion, (LiveOrTest.isLive == true ? "L" : "T")));
		
		// Instantiate copies the material, so setting mainTexture later changes only this picture
		// and not the shared material asset.
		Material material = (Material)Instantiate(playerPic.meshRenderer.material);
		
		playerPic.meshRenderer.material = material;
		
		// The handler, removed in OnDestroy, must tolerate this tab being inactive.
		ProfilePictureCache.onCached += OnProfilePictureCached;
	}

	private void OnDestroy()
	{
		ProfilePictureCache.onCached -= OnProfilePictureCached;
	}

	public override void Show()
	{
		base.Show();
		
		Paint();
	}
			
	private void Paint()
	{
		ProfilePictureCache.CachedPicture cachedPicture = null;
		string name;
				
		// A valid Facebook profile supplies both the name and the cached picture; otherwise the
		// localized "me" text is used and no picture is looked up.
		if (null != FacebookMe.instance && FacebookMe.instance.valid == true)
		{
			cachedPicture = ProfilePictureCache.instance.FindCachedPicture(FacebookMe.instance.meId);
			
			name = FacebookMe.instance.meName;
		}
		
		else if (SocialGamingManager.system.IsAvailable() == true && SocialGamingManager.system.IsAuthenticated() == true)
		{
			name = Text.Get("me");
		}
		
		else
		{
			name = Text.Get("me");
		}
		
		// When no cached picture is found, the material keeps whatever texture it already had.
		if (cachedPicture != null)
		{
			playerPic.meshRenderer.material.mainTexture = cachedPicture.texture;
		}
		
		int current = Multiplier.instance.GetCurrent();
		int max = Multiplier.instance.GetMax();
		
		UIHelper.SetText(playerName, name);
		// Example: current 3 and max 5 show "x3" under the star and "x3" over "/5".
		UIHelper.SetText(underStar, string.Format("x{0}", current));
		UIHelper.SetText(numerator, string.Format("x{0}", current));
		UIHelper.SetText(denominator, string.Format("/{0}", max));
	
		UIHelper.SetText(rhs[HS], NumberHelper.Format(PersistentData.lifetime.maxScore));
		UIHelper.SetText(rhs[MNC], NumberHelper.Format(PersistentData.lifetime.maxNuts));
		UIHelper.SetText(rhs[TGP], NumberHelper.Format(PersistentData.lifetime.games));
		UIHelper.SetText(rhs[TN], NumberHelper.Format(PersistentData.lifetime.totalNuts));
		UIHelper.SetText(rhs[MS], NumberHelper.Format(PersistentData.missions.numSetsCompleted));
		UIHelper.SetText(rhs[DM], NumberHelper.Format(PersistentData.dailyChallenge.numCompleted));
		// Cars and drivers are shown as owned over available, for example "4/12".
		UIHelper.SetText(rhs[C], string.Format("{0}/{1}", PlayerCarHelper.GetNumCarsOwned(), Garage.instance.GetNumCarsAvailable()));
		UIHelper.SetText(rhs[H], string.Format("{0}/{1}", PlayerCarHelper.GetNumDriversOwned(), Garage.instance.GetNumDriversAvailable()));
	}
	
	private void OnProfilePictureCached(bool success, ProfilePictureCache.CachedPicture cachedPicture)
	{
		// Events that arrive while the tab is inactive are ignored; the next Show repaints anyway.
		if (gameObject.activeInHierarchy == true)
		{
			Paint();	
		}
	}
}
