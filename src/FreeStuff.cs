using System;
using UnityEngine;

/// <summary>
/// The Free tab's offers (Config.freeStuff): rewarded videos, a day's first paying spanners and
/// the next ones nuts up to videosPerDay, and one-time social pages paying nuts once opened. What
/// was taken is kept in the save (PersistentData.freeStuff).
/// </summary>
public class FreeStuff : MySingletonMonoBehaviour<FreeStuff>
{
	/// <summary>
	/// Raised when the video network gets a video ready.
	/// </summary>
	public static Action onVideoAdBecameAvailable;

	// The item whose video is playing, null when none.
	private ConfigData_FreeStuff_Item _videoItem;
	private bool _videoAvailable;

	void Update()
	{
		bool becameAvailable = IsVideoAdAvailable() && !_videoAvailable;
		_videoAvailable = IsVideoAdAvailable();
		if (becameAvailable && onVideoAdBecameAvailable != null) {
			onVideoAdBecameAvailable();
		}
	}

	public bool CanShowItem(ConfigData_FreeStuff_Item item)
	{
		return !(item.oneTimeOnly && PersistentData.freeStuff.clickedItems.Contains(item.id.ToString()));
	}

	public FreeStuffVideoStatus GetVideoStatus()
	{
		int watched = GetVideosWatchedToday();
		bool available = IsVideoAdAvailable();

		if (watched == 0) {
			return available ? FreeStuffVideoStatus.DailyAvailable : FreeStuffVideoStatus.DailyNotAvailable;
		}
		if (watched >= Config.freeStuff.videosPerDay) {
			return FreeStuffVideoStatus.QuotaReached;
		}
		return available ? FreeStuffVideoStatus.SponsoredAvailable : FreeStuffVideoStatus.SponsoredNotAvailable;
	}

	public void ItemWasClicked(ConfigData_FreeStuff_Item item)
	{
		if (item.id == FreeStuffId.Video) {
			FreeStuffVideoStatus status = GetVideoStatus();
			if ((status == FreeStuffVideoStatus.DailyAvailable || status == FreeStuffVideoStatus.SponsoredAvailable) && _videoItem == null) {
				_videoItem = item;
				VGLSystem.onAdPlayed += OnVideoAdPlayed;
				VGLSystem.onAdClosed += OnVideoAdClosed;
				if (!VGLManager.system.ShowAd(VGL.AdType.Incentivised)) {
					OnVideoAdClosed();
				}
			}
			return;
		}

		// A social page: paid once, when first opened.
		if (!PersistentData.freeStuff.clickedItems.Contains(item.id.ToString())) {
			PersistentData.freeStuff.clickedItems.Add(item.id.ToString());
			Currency.instance.IncreaseBy(CurrencyType.Nuts, item.nuts);
			PersistentData.instance.Save(true);
		}

		if (!string.IsNullOrEmpty(item.url)) {
			Application.OpenURL(item.url);
		}
	}

	void OnVideoAdPlayed(int percentage)
	{
		// Only a video watched to the end pays.
		if (percentage < 100 || _videoItem == null) {
			return;
		}

		var freeStuff = PersistentData.freeStuff;
		int watched = GetVideosWatchedToday();

		if (watched == 0) {
			Currency.instance.IncreaseBy(CurrencyType.Spanners, _videoItem.spanners);
			NotificationHelper.Spanners(_videoItem.spanners);
		}
		else {
			Currency.instance.IncreaseBy(CurrencyType.Nuts, _videoItem.nuts);
		}

		freeStuff.videoDayOfYear = MyDateTime.Now.DayOfYear;
		freeStuff.videosWatched = watched + 1;
		PersistentData.instance.Save(true);
	}

	void OnVideoAdClosed()
	{
		VGLSystem.onAdPlayed -= OnVideoAdPlayed;
		VGLSystem.onAdClosed -= OnVideoAdClosed;
		_videoItem = null;
	}

	int GetVideosWatchedToday()
	{
		var freeStuff = PersistentData.freeStuff;
		return (freeStuff.videoDayOfYear == MyDateTime.Now.DayOfYear) ? freeStuff.videosWatched : 0;
	}

	bool IsVideoAdAvailable()
	{
		return VGLManager.system != null && VGLManager.system.IsAdAvailable();
	}
}
