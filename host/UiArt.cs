// The UI's editor-made values that ui.txt can't say: which nav button opens which screen, each tab group's first tab,
// the arrays of child rows, blank sprite sizes, positions, popup input layers and the hint bar's blank clips.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scene
{
	/// <summary>Blank button sprites are this big, so Button.autoFitTouchBox gives taps a box to land in.</summary>
	static readonly Vector2 buttonSize = new Vector2(260, 160);

	/// <summary>Nav buttons that open a screen (the others swap tabs or go back).</summary>
	static readonly Dictionary<UI.Id, string> screenOfNavId = new Dictionary<UI.Id, string>
	{
		{ UI.Id.Home, "homeScreen" }, { UI.Id.Challenges, "challengesScreen" }, { UI.Id.Mates, "matesScreen" },
		{ UI.Id.Me, "meScreen" }, { UI.Id.Pitstop, "pitstopScreen" },
	};

	/// <summary>Local positions (x, y) of the objects the layout places by hand; other buttons go on a grid.</summary>
	static readonly Dictionary<string, Vector2> positions = new Dictionary<string, Vector2>
	{
		{ "currencyButton", new Vector2(450, 960) },
		{ "multiplierButton", new Vector2(-450, 960) },
		{ "nav", new Vector2(0, 780) },
		{ "UI/homeScreen/tabs/homeTab/settingsButton", new Vector2(-600, 560) },
		{ "UI/homeScreen/tabs/homeTab/googlePlayButton", new Vector2(600, 560) },
		{ "UI/homeScreen/tabs/homeTab/goToNewContentButton", new Vector2(600, 380) },
		{ "UI/homeScreen/tabs/homeTab/bigButton", new Vector2(0, 250) },
		{ "UI/homeScreen/tabs/homeTab/tapToPlayRoot", new Vector2(0, -400) },
		{ "UI/homeScreen/tabs/homeTab/touchBox1", new Vector2(0, -400) },
		{ "UI/homeScreen/tabs/homeTab/touchBox2", new Vector2(0, -400) },
		// The garage: its list of cars or drivers on the left, the previewed item on the right, its buttons below.
		{ "UI/meScreen/tabs/garageTab/list", new Vector2(-600, 0) },
		{ "UI/meScreen/tabs/garageTab/cameraScroller", new Vector2(-354, 0) },
		{ "UI/meScreen/tabs/garageTab/preview", new Vector2(420, 100) },
		{ "UI/meScreen/tabs/garageTab/carTouchBox", new Vector2(420, 100) },
		{ "UI/meScreen/tabs/garageTab/nameText", new Vector2(420, 450) },
		{ "UI/meScreen/tabs/garageTab/videoButton", new Vector2(600, 580) },
		{ "UI/meScreen/tabs/garageTab/stigTested", new Vector2(420, -180) },
		{ "UI/meScreen/tabs/garageTab/rewardBack", new Vector2(420, -300) },
		{ "UI/meScreen/tabs/garageTab/carModeButton", new Vector2(0, -600) },
		{ "UI/meScreen/tabs/garageTab/driverModeButton", new Vector2(0, -600) },
		{ "UI/meScreen/tabs/garageTab/mainButton", new Vector2(400, -600) },
		{ "UI/meScreen/tabs/garageTab/selectedText", new Vector2(400, -600) },
		{ "UI/meScreen/tabs/garageTab/variationSelector", new Vector2(0, -820) },
		// Pitstop: the lists start below the nav bar; a Boosts row is 192 high from its top (544 open).
		{ "UI/pitstopScreen/tabs/boostsTab/elementsParent", new Vector2(0, 550) },
		{ "UI/pitstopScreen/tabs/boostsTab/headingToClone/titleText", new Vector2(0, -50) },
		{ "UI/pitstopScreen/tabs/boostsTab/itemToClone/buttonClosed", new Vector2(0, -96) },
		{ "UI/pitstopScreen/tabs/boostsTab/itemToClone/buttonOpen", new Vector2(0, -96) },
		{ "UI/pitstopScreen/tabs/boostsTab/itemToClone/overlayUpper", new Vector2(0, -96) },
		{ "UI/pitstopScreen/tabs/boostsTab/itemToClone/overlayLower", new Vector2(0, -192) },
		{ "UI/pitstopScreen/tabs/boostsTab/itemToClone/overlayLower/descText", new Vector2(0, -40) },
		{ "UI/pitstopScreen/tabs/boostsTab/itemToClone/overlayLower/buyButton", new Vector2(0, -150) },
		{ "UI/pitstopScreen/tabs/bankTab/specialRoot", new Vector2(0, 550) },
		{ "UI/pitstopScreen/tabs/bankTab/specialRoot/specialHeadingText", new Vector2(0, 110) },
		{ "UI/pitstopScreen/tabs/bankTab/nutsRoot/nutsHeadingText", new Vector2(0, 110) },
		{ "UI/pitstopScreen/tabs/bankTab/spannersRoot/spannersHeadingText", new Vector2(0, 110) },
		{ "UI/pitstopScreen/tabs/bankTab/spannersRoot/spannersSaleText", new Vector2(0, 40) },
		{ "UI/pitstopScreen/tabs/freeTab/listRoot", new Vector2(0, 550) },
		{ "prefab/title", new Vector2(-250, 40) },
		{ "prefab/desc", new Vector2(-250, -40) },
		{ "prefab/rhs", new Vector2(450, 0) },
		{ "cameraScroller", new Vector2(0, -150) },
		// Mates: the Facebook login button above the scores (each hidden login button lifts them 145).
		{ "UI/matesScreen/tabs/matesTab/mateList/facebookLoginButton", new Vector2(0, 450) },
		{ "UI/matesScreen/tabs/matesTab/mateList/facebookRewardIcon", new Vector2(300, 450) },
		{ "UI/matesScreen/tabs/matesTab/mateList/gameCenterLoginButton", new Vector2(0, 300) },
		{ "UI/matesScreen/tabs/matesTab/mateList/scores", new Vector2(0, 105) },
		{ "UI/hudScreen/tabs/hudTab/pauseButton", new Vector2(-600, 900) },
		// The friend's score to beat slides 300 to the right, off the screen.
		{ "UI/hudScreen/tabs/hudTab/mateScore", new Vector2(600, 650) },
		{ "UI/pauseScreen/resumeButton", new Vector2(0, -700) },
		{ "UI/scoreScreen/tapToStartButton", new Vector2(0, -650) },
		{ "UI/scoreScreen/tabs/scoreTab/socialBrag", new Vector2(0, -350) },
		{ "UI/scoreScreen/tabs/scoreTab/newBestText", new Vector2(0, 600) },
		{ "UI/scoreScreen/tabs/scoreTab/scoreNutsMultiplier", new Vector2(0, 420) },
		{ "UI/scoreScreen/tabs/scoreTab/mateList/cameraScroller", new Vector2(0, 0) },
		{ "UI/scoreScreen/tabs/scoreTab/mateList/facebookLoginButton", new Vector2(0, 150) },
		{ "UI/scoreScreen/tabs/scoreTab/mateList/facebookRewardIcon", new Vector2(300, 150) },
		{ "UI/scoreScreen/tabs/scoreTab/mateList/gameCenterLoginButton", new Vector2(0, 0) },
		{ "UI/scoreScreen/tabs/scoreTab/mateList/scores", new Vector2(0, -195) },
		{ "UI/popup/okButton", new Vector2(-250, -200) },
		{ "UI/popup/backButton", new Vector2(250, -200) },
		{ "UI/popup/googlePlaySignInButton", new Vector2(0, -200) },
		{ "UI/popup/googlePlayLeaderboardsButton", new Vector2(-250, -200) },
		{ "UI/popup/googlePlayAchievementsButton", new Vector2(250, -200) },
		{ "UI/popup/payByMobileButton", new Vector2(0, -400) },
		{ "UI/facebookPopup/gfx/rewardButton", new Vector2(0, -300) },
		{ "UI/facebookPopup/gfx/buttonOk", new Vector2(0, -300) },
		{ "UI/facebookPopup/gfx/buttonReward", new Vector2(0, -300) },
		{ "UI/facebookPopup/gfx/buttonReward/closeButton", new Vector2(500, 900) },
		{ "infoPopupPrefab/gfx/titleText", new Vector2(0, 600) },
		{ "infoPopupPrefab/gfx/closeButton", new Vector2(550, 700) },
		{ "infoPopupPrefab/gfx/picturesRoot", new Vector2(0, 200) },
		{ "infoPopupPrefab/gfx/blurbText", new Vector2(0, -300) },
		{ "infoPopupPrefab/gfx/watchButton", new Vector2(-250, -600) },
		{ "infoPopupPrefab/gfx/buyButton", new Vector2(250, -600) },
		{ "UI/hintBar", new Vector2(0, 600) },
	};

	/// <summary>Touch areas that are no button sprite: tap-to-play under the home tab, the lists' drag areas.</summary>
	static readonly Dictionary<string, Vector2> touchBoxSizes = new Dictionary<string, Vector2>
	{
		{ "UI/homeScreen/tabs/homeTab/touchBox1", new Vector2(1400, 900) },
		{ "UI/homeScreen/tabs/homeTab/touchBox2", new Vector2(1400, 900) },
		{ "UI/meScreen/tabs/garageTab/cameraScroller", new Vector2(828, 900) },
		{ "UI/meScreen/tabs/garageTab/carTouchBox", new Vector2(600, 500) },
		{ "UI/pitstopScreen/tabs/boostsTab/cameraScroller", new Vector2(1400, 1500) },
		{ "UI/pitstopScreen/tabs/bankTab/cameraScroller", new Vector2(1400, 1500) },
		{ "UI/pitstopScreen/tabs/freeTab/cameraScroller", new Vector2(1400, 1500) },
		{ "UI/matesScreen/tabs/matesTab/mateList/cameraScroller", new Vector2(1400, 1500) },
		{ "UI/scoreScreen/tabs/scoreTab/mateList/cameraScroller", new Vector2(1400, 400) },
		{ "UI/collectionReward/gfxRoot/touchBox", new Vector2(UI.WIDTH, UI.HEIGHT) },
	};

	/// <summary>
	/// Arrays of text and sprite rows: the type, its field, how many rows its code indexes, and the field of the
	/// object they go under (null: the component's own; an array: row i under its row i).
	/// </summary>
	static readonly Tuple<Type, string, int, string>[] arrays =
	{
		Tuple.Create(typeof(StatsTab), "lhs", 8, (string)null), Tuple.Create(typeof(StatsTab), "rhs", 8, (string)null),
		Tuple.Create(typeof(FacebookPopup), "labels", 2, "gfx"), Tuple.Create(typeof(SaveMeBox), "extraText", 3, "extraRoot"),
		Tuple.Create(typeof(FridgePrizesPopup), "quantityLabels", 4, (string)null), Tuple.Create(typeof(InfoPopup), "infoText", 2, "gfx"),
		Tuple.Create(typeof(CollectionScrollingListItem), "ownedIcons", 3, (string)null), Tuple.Create(typeof(CollectionScrollingListItem), "notOwnedIcons", 3, (string)null),
		Tuple.Create(typeof(BoostsTabItem), "upgradeLevels", 6, "upgradeLevelsRoot"),
		Tuple.Create(typeof(GarageTab), "spannersText", 2, "spannersRoot"), Tuple.Create(typeof(GarageTab), "nutsText", 2, "nutsRoot"),
		Tuple.Create(typeof(VariationSelector), "buttons", 4, (string)null), Tuple.Create(typeof(VariationSelector), "selectedMarks", 4, "buttons"),
		Tuple.Create(typeof(VariationSelector), "ownedMarks", 4, "buttons"), Tuple.Create(typeof(VariationSelector), "ownedButNotSelectedMarks", 4, "buttons"),
	};

	static partial void UiPlaceholders()
	{
		GameObject ui = objects.TryGetValue("UI", out ui) ? ui : null;
		if (ui == null)
			return;
		UI root = ui.GetComponent<UI>();
		// The UI and the prefabs laid out in it (taken out of the scene by the wiring).
		GameObject[] parts = new[] { ui, root.infoPopupPrefab.gameObject }.Concat(ui.GetComponentsInChildren<FreeTab>(true).Select(t => t.prefab.gameObject)).ToArray();

		// Fields the automatic wiring filled with a new child that must point elsewhere or stay empty.
		foreach (NavButton nav in ui.GetComponentsInChildren<NavButton>(true))
		{
			string screen;
			Point(nav, "targetScreen", screenOfNavId.TryGetValue(nav.id, out screen) ? (UIScreen)typeof(UI).GetField(screen).GetValue(root) : null);
		}
		foreach (TabGroup group in ui.GetComponentsInChildren<TabGroup>(true))
			Point(group, "defaultTab", Rows<UITab>(group).FirstOrDefault());
		foreach (TouchBox box in ui.GetComponentsInChildren<TouchBox>(true))
			Point(box, "camera", null);
		// A list's drag area moves its tab's camera (the garage snaps to a slot by the same camera's height).
		foreach (CameraScroller scroller in ui.GetComponentsInChildren<CameraScroller>(true))
		{
			Transform tab = scroller.transform;
			while (tab.GetComponent<UITab>() == null)
				tab = tab.parent;
			Camera camera = objects[Name(tab.gameObject) + "Camera"].GetComponent<Camera>();
			Point(scroller, "targetCamera", camera);
			if (tab.GetComponent<GarageTab>() != null)
				Point(tab.GetComponent<GarageTab>(), "scrollingCamera", camera);
		}
		// The garage makes its two lists at its start.
		foreach (GarageTab garage in ui.GetComponentsInChildren<GarageTab>(true))
		{
			Point(garage, "carScrollingList", null);
			Point(garage, "driverScrollingList", null);
		}

		// Arrays of rows, in the order their readers index them.
		foreach (NavButtonGroup group in ui.GetComponentsInChildren<NavButtonGroup>(true))
			group.navButtons = Rows<NavButton>(group);
		foreach (MissionBoxGroup group in ui.GetComponentsInChildren<MissionBoxGroup>(true))
			group.boxes = Rows<MissionBox>(group);
		foreach (DailyChallengeBoxGroup group in ui.GetComponentsInChildren<DailyChallengeBoxGroup>(true))
			group.boxes = Enumerable.Range(0, 5).Select(i => Child<DailyChallengeBox>(group, "day" + i, b => b.index = i)).ToArray();
		foreach (var rows in arrays)
			foreach (Component c in All<Component>(parts).Where(rows.Item1.IsInstanceOfType))
			{
				FieldInfo f = rows.Item1.GetField(rows.Item2);
				Type item = f.FieldType.GetElementType();
				Array a = Array.CreateInstance(item, rows.Item3);
				object under = rows.Item4 == null ? c : rows.Item1.GetField(rows.Item4).GetValue(c);
				for (int i = 0; i < a.Length; i++)
				{
					object parent = under is Array ? ((Array)under).GetValue(i) : under;
					var go = new GameObject(rows.Item2 + i);
					go.transform.parent = parent is GameObject ? ((GameObject)parent).transform : ((Component)parent).transform;
					go.layer = c.gameObject.layer;
					a.SetValue(go.AddComponent(item), i);
				}
				f.SetValue(c, a);
			}
		foreach (GarageTab garage in ui.GetComponentsInChildren<GarageTab>(true))
		{
			garage.modeButtonAnimation = new AnimationClip { name = "ModeButton" };
			garage.carModeButton.animation.clip = garage.driverModeButton.animation.clip = garage.modeButtonAnimation;
		}

		// Blank sprites: every mesh gets a blank material, buttons get a size, so their touch boxes fit them.
		foreach (MeshRenderer renderer in All<MeshRenderer>(parts))
			if (renderer.sharedMaterial == null)
				renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		foreach (Button button in All<Button>(parts))
		{
			SpriteMesh mesh = button.GetComponent<SpriteMesh>();
			if (mesh.elements[0].size == Vector2.zero)
				mesh.elements[0].size = buttonSize;
		}
		foreach (TouchBox box in ui.GetComponentsInChildren<TouchBox>(true))
		{
			Vector2 size;
			if (touchBoxSizes.TryGetValue(Name(box.gameObject), out size))
				box.size = size;
		}

		// Layout: counters and nav bar at the top (the lists scroll below them), nav slots where the hint arrows point,
		// hand-placed objects, other buttons on a grid per panel.
		foreach (Transform t in All<Transform>(parts))
		{
			Vector2 p;
			if (positions.TryGetValue(Name(t.gameObject), out p) || positions.TryGetValue(t.name, out p))
				t.localPosition = new Vector3(p.x, p.y, 0);
		}
		foreach (NavButtonGroup group in ui.GetComponentsInChildren<NavButtonGroup>(true))
			for (int i = 0; i < group.navButtons.Length; i++)
				group.navButtons[i].transform.localPosition = new Vector3((i - (group.navButtons.Length - 1) * 0.5f) * 288, 0, 0);
		foreach (MissionBoxGroup group in ui.GetComponentsInChildren<MissionBoxGroup>(true))
			for (int i = 0; i < group.boxes.Length; i++)
				group.boxes[i].transform.localPosition = new Vector3(0, -250 * i, 0);
		Layout(ui);
		foreach (VariationSelector selector in ui.GetComponentsInChildren<VariationSelector>(true))
			for (int i = 0; i < selector.buttons.Length; i++)
				selector.buttons[i].transform.localPosition = new Vector3(-300 + 280 * i, 0, 0);
		// A list's layer, laid out on its root, goes to all below it but the drag area, which stays on the screens' camera.
		foreach (GameObject o in objects.Values.Where(o => o.layer != 0).ToList())
			foreach (Transform t in o.GetComponentsInChildren<Transform>(true).Where(t => t.GetComponent<CameraScroller>() == null))
				t.gameObject.layer = o.layer;

		// Popups and rewards take touches on their own input layer and are seen by the popup camera.
		foreach (MonoBehaviour popup in new MonoBehaviour[] { One<Popup>(ui), One<FacebookPopup>(ui),
			One<HouseAds>(ui), One<FridgePrizesPopup>(ui) })
			InputLayerOf(popup, InputLayer.Popup);
		foreach (MonoBehaviour reward in new MonoBehaviour[] { One<MysteryBoxReward>(ui), One<CollectionReward>(ui) })
			InputLayerOf(reward, InputLayer.Reward);
		foreach (InfoPopup info in ui.GetComponentsInChildren<InfoPopup>(true).Concat(new[] { root.infoPopupPrefab }))
			InputLayerOf(info, InputLayer.Popup);

		// The hint bar slides on and off by its own animation's two blank clips; their end events run its messages.
		HintBar hintBar = One<HintBar>(ui);
		Point(hintBar, "anim", hintBar.GetComponent<Animation>());
		hintBar.anim.AddClip(Clip("HintBarSlideOn", "PulsateArrowMessage"), "HintBarSlideOn");
		hintBar.anim.AddClip(Clip("HintBarSlideOff", "HideBarMessage"), "HintBarSlideOff");

		// The HUD's button sets slide on and off and its multiplier text pulses, by blank clips.
		foreach (HudTab hud in ui.GetComponentsInChildren<HudTab>(true))
			foreach (Animation set in new[] { hud.buttonSet1, hud.buttonSet2 })
			{
				set.AddClip(new AnimationClip { name = "HudButtonSetSlideOn" }, "HudButtonSetSlideOn");
				set.AddClip(new AnimationClip { name = "HudButtonSetSlideOff" }, "HudButtonSetSlideOff");
			}
		foreach (ScoreNutsMultiplier counters in ui.GetComponentsInChildren<ScoreNutsMultiplier>(true).Where(c => c.isOnHud))
			counters.multiplierText.animation.clip = new AnimationClip { name = "MultiplierPulse" };
		// The multiplier buttons' labels pop by a blank clip when the multiplier changes.
		foreach (MultiplierButton button in ui.GetComponentsInChildren<MultiplierButton>(true))
			button.label.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "MultiplierButton" }, "MultiplierButton");
	}

	static T[] All<T>(GameObject[] parts) where T : Component
	{
		return parts.SelectMany(p => p.GetComponentsInChildren<T>(true)).ToArray();
	}

	static T One<T>(GameObject root) where T : Component
	{
		return root.GetComponentsInChildren<T>(true).FirstOrDefault();
	}

	/// <summary>Sets a component field, dropping the child the automatic wiring made for it.</summary>
	static void Point(Component c, string field, object value)
	{
		FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		Component made = f.GetValue(c) as Component;
		if (made != null && made.name == field && made.transform.parent == c.transform && !objects.ContainsValue(made.gameObject))
			UnityEngine.Object.DestroyImmediate(made.gameObject);
		f.SetValue(c, value);
	}

	/// <summary>The components of type T on the children of c laid out in ui.txt, in file order.</summary>
	static T[] Rows<T>(Component c) where T : Component
	{
		return objects.Values.Where(o => o.transform.parent == c.transform).Select(o => o.GetComponent<T>()).Where(x => x != null).ToArray();
	}

	static T Child<T>(Component parent, string name, Action<T> init = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.layer = parent.gameObject.layer;
		T t = go.AddComponent<T>();
		if (init != null)
			init(t);
		var made = new List<Component> { t };
		for (int i = 0; i < made.Count; i++)
			Wire(made[i], made);
		return t;
	}

	/// <summary>
	/// Places the buttons nothing else placed: those right under a tab, screen or popup on a grid of button-sized cells
	/// from its top left, those inside a row or box side by side in it. A toggle's two buttons share the toggle's place.
	/// </summary>
	static void Layout(GameObject ui)
	{
		var cells = new Dictionary<Transform, int>();
		foreach (Button button in ui.GetComponentsInChildren<Button>(true))
		{
			Transform t = button.transform;
			if (t.parent.GetComponent<DualStateButton>() != null)
				t = t.parent;
			if (cells.ContainsKey(t) || t.parent.GetComponent<NavButtonGroup>() != null
				|| positions.ContainsKey(Name(t.gameObject)) || positions.ContainsKey(t.name))
				continue;
			cells[t] = 0;
			Transform p = t.parent;
			int cell;
			cells.TryGetValue(p, out cell);
			cells[p] = cell + 1;
			bool panel = p.GetComponent<UITab>() != null || p.GetComponent<UIScreen>() != null || p.GetComponent<Popup>() != null;
			t.localPosition = panel ? new Vector3(-450 + (cell % 4) * 300, 550 - (cell / 4) * 200, 0) : new Vector3(-300 + (cell % 3) * 300, -180 * (cell / 3), 0);
		}
	}

	static void InputLayerOf(Component root, InputLayer layer)
	{
		foreach (TouchBox box in root.GetComponentsInChildren<TouchBox>(true))
			box.layer = layer;
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			t.gameObject.layer = root.gameObject.layer;
	}

	static AnimationClip Clip(string name, string endMessage)
	{
		var clip = new AnimationClip { name = name };
		clip.AddEvent(new AnimationEvent { time = 0, functionName = endMessage });
		return clip;
	}
}
