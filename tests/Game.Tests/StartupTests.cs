using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;
using Xunit;
using Text = Toolbox.Text;

/// <summary>
/// Start-up, the save, Config and the data: the scene boots to Idle, progress survives
/// a restart, a tampered save is refused, and downloaded data wins over the bundled texts.
/// </summary>
public class StartupTests
{
	const string SaveKey = "PersistentData.15";
	const string ChecksumKey = "PersistentData.15.Checksum.2";

	/// <summary>Builds the scene and runs it to the end of the start; returns what the save's Load reported.</summary>
	static PersistentDataLoadResult Boot(string folder)
	{
		var result = PersistentDataLoadResult.Unknown;
		Action<PersistentDataLoadResult> onLoad = r => result = r;
		PersistentData.onLoad += onLoad;
		StandIn.throwExceptions = false;
		Scene.Build(folder);
		bool started = StandIn.RunUntil(() => Main.isStartDone, 300);
		PersistentData.onLoad -= onLoad;
		Assert.True(started, string.Join("\n", StandIn.exceptions));
		Assert.Empty(StandIn.exceptions);
		return result;
	}

	static XElement DataXml(string name)
	{
		return XDocument.Load(Path.Combine(Scene.dataFolder, name + ".xml")).Root;
	}

	[Fact]
	public void StartLoadsTheSaveReadsConfigReachesIdleAndStartsTheMusic()
	{
		Assert.Equal(PersistentDataLoadResult.NoData, Boot(Launch.NewFolder()));
		Assert.Equal(GameState.Idle, GameStateManager.state);
		Assert.True(Scene.Path("Music").GetComponent<AudioSource>().isPlaying);

		// Config's sections hold their texts' values.
		XElement car = DataXml("garage").Elements("item").First(e => (int)e.Attribute("nuts") > 0);
		Assert.Equal((int)car.Attribute("nuts"), Config.garage.items.Single(i => i.id == (string)car.Attribute("id")).nuts);
		XElement powerup = DataXml("powerups").Elements("powerup").First();
		ConfigData_Powerups_Powerup read = Config.powerups.powerupList.Single(p => p.type.ToString() == (string)powerup.Attribute("type"));
		Assert.Equal(powerup.Elements("level").Select(l => (int)l.Attribute("duration")), read.levels.Select(l => l.duration));

		// The string table formats its keys; a missing key shows as itself.
		Assert.Equal("You have 7", Text.Get("you_have_x", 7));
		Assert.Equal("no_such_key", Text.Get("no_such_key"));
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void ProgressSavedOnTheNextFrameIsLoadedByARestart()
	{
		string folder = Launch.NewFolder();
		Boot(folder);
		int saves = 0;
		Action<bool> onSave = w => saves++;
		PersistentData.onSave += onSave;
		Currency.instance.IncreaseBy(CurrencyType.Nuts, 250);
		int nuts = Currency.instance.nuts;
		PersistentData.instance.Save(false);
		PersistentData.instance.Save(true);
		Assert.DoesNotContain("\"nuts\":" + nuts, PlayerPrefs.GetString(SaveKey));
		StandIn.Frame();
		StandIn.Frame();
		PersistentData.onSave -= onSave;
		Assert.Equal(1, saves);
		Assert.Contains("\"nuts\":" + nuts, PlayerPrefs.GetString(SaveKey));
		Assert.True(PlayerPrefs.HasKey(ChecksumKey));
		Assert.NotEqual(0, PersistentData.lifetime.dayFirstPlayed);

		Assert.Equal(PersistentDataLoadResult.Success, Boot(folder));
		Assert.Equal(nuts, Currency.instance.nuts);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void AChangedChecksumKeepsTheFreshSave_ClearAndDeleteDoWhatTheySay()
	{
		string folder = Launch.NewFolder();
		Boot(folder);
		int fresh = Currency.instance.nuts;
		Currency.instance.IncreaseBy(CurrencyType.Nuts, 250);
		PersistentData.instance.Save(true);
		StandIn.Frame();
		PlayerPrefs.SetInt(ChecksumKey, PlayerPrefs.GetInt(ChecksumKey) + 1);
		PlayerPrefs.Save();

		Assert.Equal(PersistentDataLoadResult.ChecksumMismatch, Boot(folder));
		Assert.Equal(fresh, Currency.instance.nuts);

		// Clear: a fresh save, written out on the next frame.
		Currency.instance.IncreaseBy(CurrencyType.Nuts, 250);
		PersistentData.instance.Clear();
		Assert.Equal(fresh, Currency.instance.nuts);
		StandIn.Frame();
		Assert.Equal(PersistentDataLoadResult.Success, PersistentData.instance.Load());

		// Delete: the data goes, the checksum stays, and the next load finds nothing.
		Assert.True(PersistentData.instance.Delete());
		Assert.False(PlayerPrefs.HasKey(SaveKey));
		Assert.True(PlayerPrefs.HasKey(ChecksumKey));
		Assert.Equal(PersistentDataLoadResult.NoData, PersistentData.instance.Load());
		Assert.False(PersistentData.instance.Delete());
	}

	[Fact]
	public void DownloadedDataWinsOverTheBundledAndARestartReadsItsCache()
	{
		Func<string, string> bundled = file => File.ReadAllText(Path.Combine(Scene.dataFolder, file));
		var texts = new Dictionary<string, string> {
			{ "strings", bundled("strings.txt") + "\nyou_have_x=Downloaded {0}\n" },
			{ "garage", bundled("garage.xml").Replace("nuts=\"1500\"", "nuts=\"1234\"") },
		};
		var wad = Toolbox.TextWad.CreateWad(texts);

		// The loopback server answers on the bucket URL that the scene's DataDownload is set to.
		string bucket = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "scene.txt")).First(l => l.StartsWith("DataDownload "))
			.Split(' ').First(w => w.StartsWith("liveBucketUrl=")).Substring("liveBucketUrl=".Length);
		var requests = new List<string>();
		string version = wad.version, wadText = wad.wad;
		var server = new HttpListener();
		server.Prefixes.Add(bucket + "/");
		server.Start();
		new Thread(() => {
			while (server.IsListening) {
				HttpListenerContext c;
				try { c = server.GetContext(); } catch (Exception) { return; }
				lock (requests) requests.Add(c.Request.Url.AbsolutePath);
				byte[] body = System.Text.Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath.EndsWith("/dv.txt") ? version : wadText);
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();

		try {
			string folder = Launch.NewFolder();
			Boot(folder);
			Assert.Equal(new[] { "/data/android/data/live/dv.txt", "/data/android/data/live/data.txt" }, requests);
			Assert.Equal(texts["strings"], Data.instance.GetText("strings"));
			Assert.Equal(bundled("misc.xml"), Data.instance.GetText("misc"));
			Assert.Equal(1234, Config.garage.items.Single(i => i.id == "AygoRed").nuts);
			Assert.Equal("Downloaded 7", Text.Get("you_have_x", 7));
			Assert.Equal(wad.version, Data.instance.GetVersion());
			Assert.Equal(wad.version, FlurryAndroid.lastEventParameters["Data"]);
			Assert.True(File.Exists(Path.Combine(folder, "data")));

			// A restart finds the same version on the server and reads its cached copy.
			requests.Clear();
			Boot(folder);
			Assert.Equal(new[] { "/data/android/data/live/dv.txt" }, requests);
			Assert.Equal(texts["strings"], Data.instance.GetText("strings"));

			// A version that is no number (a server's error page) keeps the cached copy.
			version = "<html>Not Found</html>";
			Boot(folder);
			Assert.Equal(texts["strings"], Data.instance.GetText("strings"));
			// So does a newer version whose wad is no wad.
			version = "9" + wad.version;
			wadText = "<html>Not Found</html>";
			Boot(folder);
			Assert.Equal(texts["strings"], Data.instance.GetText("strings"));

			// Offline, a restart still starts, on the cached copy.
			server.Stop();
			Boot(folder);
			Assert.Equal(texts["strings"], Data.instance.GetText("strings"));
			Assert.Empty(StandIn.exceptions);
		} finally {
			server.Stop();
		}
	}
}
