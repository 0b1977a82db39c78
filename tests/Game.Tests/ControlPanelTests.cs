/*
 * Drives the game's developer tools through the StandIn engine. Each test either boots the whole
 * game with Launch.Start, or clears the scene with StandIn.Reset and builds only the objects it
 * needs, then advances frames and checks what was drawn or stored. GUI pages are worked as a
 * player would, with PressKey, ClickGUI and TypeGUI between frames, and are read back from
 * StandIn.GuiLabels. Methods tagged with the Tweak attribute are reached by reflection through
 * RunTweak and TweakEnabled, or by name through Program.Command. Hand-built objects are made
 * inactive, given their children and fields, and only then activated.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Support;
using UnityEngine;
using Xunit;

/// <summary>
/// The developer tools: the control panel and its pages, tweaks, the dev menu, log
/// capture and the two list test scenes.
/// </summary>
public class ControlPanelTests
{
	/// <summary>
	/// Instance methods of any visibility, so private tweak methods are found; a static tweak
	/// method would not be.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Runs the tweak on target's method that has this label (or, with no label, the given argument).</summary>
	static void RunTweak(object target, string method, Func<Tweak, bool> which)
	{
		MethodInfo m = target.GetType().GetMethod(method, Any);
		// GetMethod throws AmbiguousMatchException when the name is overloaded, and First throws
		// when no Tweak on the method matches, so a renamed method or label fails the test here.
		Tweak tweak = m.GetCustomAttributes<Tweak>().First(which);
		// A tweak without arguments is invoked with null, which reflection accepts for a
		// parameterless method.
		m.Invoke(target, tweak.hasArguments ? tweak.Arguments : null);
	}

	static bool TweakEnabled(object target, string method, Func<Tweak, bool> which)
	{
		MethodInfo m = target.GetType().GetMethod(method, Any);
		Tweak tweak = m.GetCustomAttributes<Tweak>().First(which);
		// The tweak names a method on the same object as its IsEnabled check, and that method is
		// called with the tweak's own arguments; its parameters must match them, and a result that
		// is not bool fails the cast.
		return (bool)target.GetType().GetMethod(tweak.IsEnabled, Any).Invoke(target, tweak.Arguments);
	}

	[Fact]
	public void PanelOpensAfterItsDelayAndItsPagesWorkThroughGuiClicks()
	{
		Launch.Start();
		int shown = 0;
		ControlPanel.onShow += () => shown++;
		// RunUntil gives false if the panel is not created within 100 steps; the frame after it
		// still draws no labels, so the panel does not show itself.
		Assert.True(StandIn.RunUntil(() => ControlPanel.instance != null, 100));
		StandIn.Frame();
		Assert.Empty(StandIn.GuiLabels);

		// Android's menu key opens it: Close, then a button per page.
		StandIn.PressKey(KeyCode.Menu);
		StandIn.Frame();
		// onShow fires once for the one key press.
		Assert.Equal(1, shown);
		Assert.Contains("Close", StandIn.GuiLabels);
		Assert.Contains("PersistentData", StandIn.GuiLabels);
		Assert.Contains("UnityApplicationControlPanel", StandIn.GuiLabels);

		// The Facebook page's text fields (the first holds 1234) are its own.
		StandIn.ClickGUI("FacebookControlPanel");
		StandIn.Frame();
		StandIn.ClickGUI("PersistentData");
		StandIn.Frame();
		// The page now shown is the drawer for the PersistentData instance itself.
		Assert.Same(PersistentData.instance, ControlPanel.instance.currentDrawer.component);
		Assert.Contains("Save (Write Out)", StandIn.GuiLabels);
		Assert.DoesNotContain("Set 1234", StandIn.GuiLabels);

		// The typed text becomes the argument of the page's button, whose label then reads "Set
		// 42", and ClickGUI finds the button by that label.
		StandIn.TypeGUI("42");
		StandIn.ClickGUI("Set 42");
		StandIn.Frame();
		Assert.Equal(42, PersistentData.lifetime.maxScore);
		// The label is read after one more frame, when the page is drawn again with the new score.
		StandIn.Frame();
		Assert.Contains("Max Score: 42", StandIn.GuiLabels);

		StandIn.ClickGUI("Missions");
		StandIn.Frame();
		StandIn.TypeGUI("5");
		StandIn.Frame();
		StandIn.ClickGUI("Change Mission Set number to 5");
		StandIn.Frame();
		Assert.Equal(5, Missions.instance.GetSetNumber());
		StandIn.ClickGUI("Reset all");
		StandIn.Frame();
		Assert.Equal(1, Missions.instance.GetSetNumber());

		StandIn.ClickGUI("UnityApplicationControlPanel");
		StandIn.Frame();
		StandIn.ClickGUI("Set targetFrameRate to 15");
		StandIn.Frame();
		Assert.Equal(15, Application.targetFrameRate);

		// The movie path, once emptied, can be typed again.
		StandIn.ClickGUI("UnityHandheldControlPanel");
		StandIn.Frame();
		StandIn.TypeGUI("");
		StandIn.Frame();
		StandIn.TypeGUI("intro.mp4");
		StandIn.Frame();
		// The button label joins the typed path to the movie's control and scaling modes,
		// CancelOnInput and Fill, with a newline between them.
		Assert.Contains("Play movie \"intro.mp4\"\nCancelOnInput Fill", StandIn.GuiLabels);

		StandIn.ClickGUI("Close");
		StandIn.Frames(2);
		Assert.Empty(StandIn.GuiLabels);
	}

	[Fact]
	public void CallRunsATweakWithItsArgumentsOnTheObjectAtAPath()
	{
		Launch.Start();
		// The argument holds the object's scene path, the tweak method and the tweak's label,
		// separated by spaces; the command answers with the screen's text lines, and the reward
		// text is checked among them.
		string screen = Program.Command("call", "UI/collectionReward _Show Spannersx3");
		Assert.Contains("text UI/collectionReward/gfxRoot/rewardText: 3 spanners", screen);
	}

	[Fact]
	public void DevMenuPageLaysOutItsItemsInTwoColumns()
	{
		StandIn.Reset();
		var menu = new GameObject("DevMenu");
		// The DevMenu object carries the camera that the items' touch boxes are expected to use,
		// as checked below.
		menu.AddComponent<Camera>();
		menu.AddComponent<DevMenu>();

		var prefab = new GameObject("itemPrefab");
		// The prefab stays inactive while its text and touch children are attached, and is
		// registered as the resource "itemPrefab" before it is activated.
		prefab.SetActive(false);
		prefab.AddComponent<SpriteMesh>();
		var label = new GameObject("text");
		label.transform.parent = prefab.transform;
		label.AddComponent<SpriteMeshGlyphExt>();
		var box = new GameObject("touch");
		box.transform.parent = prefab.transform;
		box.AddComponent<TouchBox>();
		DevMenu.instance.itemPrefab = prefab.AddComponent<DevMenuItem>();
		StandIn.RegisterResource("itemPrefab", prefab);
		prefab.SetActive(true);

		var pageObject = new GameObject("Cheats");
		new GameObject("title").AddComponent<SpriteMeshGlyphExt>().transform.parent = pageObject.transform;
		var page = pageObject.AddComponent<DevMenuPage>();
		int taps = 0;
		// The fill callback adds its three items only when none exist yet, so a second call leaves
		// the page unchanged.
		page.Init(null, () =>
		{
			if (pageObject.GetComponentsInChildren<DevMenuItem>().Length > 0)
				return;
			for (int i = 0; i < 3; i++)
			{
				// n copies i for each closure; if the closures captured i, all three delegates
				// would see its final value 3, and no item would match n == 2.
				int n = i;
				// The third delegate is true only for item 2, and that item's touch box ends up
				// disabled, as asserted below.
				page.AddItem().Init(() => "Item " + n, () => taps++, () => n == 2);
			}
		});
		page.Open();

		DevMenuItem[] items = pageObject.GetComponentsInChildren<DevMenuItem>();
		Assert.Equal(3, items.Length);
		// Items fill two columns at x = -288 and 288, in rows 150 apart starting at y = -80: item
		// 0 goes left and item 1 right in the first row, and item 2 goes left in the second row at
		// -230.
		Assert.Equal(new Vector3(-288, -80, 1), items[0].transform.localPosition);
		Assert.Equal(new Vector3(288, -80, 1), items[1].transform.localPosition);
		Assert.Equal(new Vector3(-288, -230, 1), items[2].transform.localPosition);
		Assert.Same(menu.GetComponent<Camera>(), items[0].GetComponentInChildren<TouchBox>().camera);

		StandIn.Frame();
		Assert.Equal("Item 1", items[1].GetComponentInChildren<SpriteMeshGlyphExt>().text);
		// The title text comes from the page object's name, Cheats.
		Assert.Equal("Cheats", pageObject.GetComponentInChildren<SpriteMeshGlyphExt>().text);
		Assert.False(items[2].GetComponentInChildren<TouchBox>().enabled);
		Assert.True(items[0].GetComponentInChildren<TouchBox>().enabled);
	}

	[Fact]
	public void LogsCollectMessagesAndTheirContextMenuWritesLogsHtml()
	{
		StandIn.Reset();
		string folder = Launch.NewFolder();
		// The logs file is written under the persistent data path, so each run gets a new folder
		// of its own.
		StandIn.SetPersistentDataPath(folder);
		var logs = new GameObject("Logs").AddComponent<Logs>();
		// LogDelegate registers with the engine once, in its static constructor; an earlier test's
		// StandIn.Reset may have dropped that registration, so it is made again here.
		var handler = typeof(LogDelegate).GetMethod("LogHandler", BindingFlags.Static | BindingFlags.NonPublic);
		// CreateDelegate needs the private static LogHandler to have the LogCallback signature,
		// and throws otherwise.
		Application.RegisterLogCallback((Application.LogCallback)Delegate.CreateDelegate(typeof(Application.LogCallback), handler));

		Debug.Log("first message");
		Debug.LogWarning("careful now");
		// Show writes the captured messages to logs.html and opens that file in the web view,
		// whose last address is checked below.
		logs.SendMessage("Show");

		string path = folder + "/logs.html";
		string html = File.ReadAllText(path);
		Assert.Contains("first message", html);
		// The warning is written as a paragraph with the id warning.
		Assert.Contains("<p id=\"warning\">", html);
		Assert.Equal(path, EtceteraAndroid.lastWebViewUrl);

		logs.SendMessage("Clear");
		// After Clear, a fresh Show rewrites the file without the earlier messages.
		logs.SendMessage("Show");
		Assert.DoesNotContain("first message", File.ReadAllText(path));
	}

	static GameObject ListObject(string name, float orthographicSize)
	{
		// The list object is built inactive, with an orthographic camera, a touch box and a
		// centreOfScreen marker as children; the caller adds the list component and wires it up
		// before activating it.
		var list = new GameObject(name);
		list.SetActive(false);
		var cam = new GameObject("camera").AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = orthographicSize;
		cam.transform.parent = list.transform;
		new GameObject("touch").AddComponent<TouchBox>().transform.parent = list.transform;
		new GameObject("centreOfScreen").transform.parent = list.transform;
		return list;
	}

	[Fact]
	public void VerticalListTestSceneFillsItsListAndItsTweaksEditIt()
	{
		StandIn.Reset();
		new GameObject("Input").AddComponent<MyInput>();
		// An orthographic size of 1024 gives a view 2048 units high.
		GameObject listObject = ListObject("list", 1024);
		var list = listObject.AddComponent<MyVScrollingList>();
		list.centreOfScreen = listObject.transform.Find("centreOfScreen");
		listObject.SetActive(true);

		var title = new GameObject("title").AddComponent<MyScrollingListItem>();
		title.size = 100;
		var button = new GameObject("button").AddComponent<MyScrollingListItem>();
		button.size = 200;
		var scene = new GameObject("test").AddComponent<ScrollingListTest>();
		scene.scrollingList = list;
		scene.scrollingListItem1 = title;
		scene.scrollingListItem2 = button;

		StandIn.Frames(2);
		Assert.Equal(11, list.GetNumItems());
		Assert.Equal(ScrollingListOrientation.Vertical, list.orientation);
		// Items stack downward from 0 by the sizes of the items above them: the title (100) puts
		// item 1 at -100, and the button (200) then puts item 2 at -300.
		Assert.Equal(0f, list.GetItem(0).transform.localPosition.y);
		Assert.Equal(-100f, list.GetItem(1).transform.localPosition.y);
		Assert.Equal(-300f, list.GetItem(2).transform.localPosition.y);

		RunTweak(scene, "_Remove", t => t.Label == "Remove Last");
		StandIn.Frame();
		Assert.Equal(10, list.GetNumItems());
		// _Insert adds a size-100 item near the top; with items 0 and 1 both of size 100, item 2
		// now sits at -200.
		RunTweak(scene, "_Insert", t => true);
		Assert.Equal(11, list.GetNumItems());
		Assert.Equal(100f, list.GetItem(0).size);
		Assert.Equal(-200f, list.GetItem(2).transform.localPosition.y);

		// With 11 items, index 10 exists and going to it is enabled; Remove First leaves 10 items
		// and turns it off.
		Assert.True(TweakEnabled(scene, "_GoTo", t => (int)t.Arguments[0] == 10));
		RunTweak(scene, "_Remove", t => t.Label == "Remove First");
		Assert.False(TweakEnabled(scene, "_GoTo", t => (int)t.Arguments[0] == 10));

		// Going to item 9 scrolls over several frames; after 31 of them the item container has
		// moved up by more than 700 units.
		RunTweak(scene, "_GoTo", t => (int)t.Arguments[0] == 9);
		StandIn.Frames(31);
		Assert.True(listObject.transform.Find("Items").localPosition.y > 700f);
	}
}
