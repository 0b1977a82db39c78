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
		{ "UI/pitstopScreen/tabs/boostsTab/elementsParent", new Vector2(0, 550) },
		{ "UI/pitstopScreen/tabs/bankTab/specialRoot", new Vector2(0, 550) },
		{ "UI/pitstopScreen/tabs/freeTab/listRoot", new Vector2(0, 550) },
		{ "UI/hudScreen/tabs/hudTab/pauseButton", new Vector2(-600, 900) },
		{ "UI/pauseScreen/resumeButton", new Vector2(0, -700) },
		{ "UI/scoreScreen/tapToStartButton", new Vector2(0, -650) },
		{ "UI/scoreScreen/tabs/scoreTab/socialBrag", new Vector2(0, -350) },
		{ "UI/popup/okButton", new Vector2(-250, -200) },
		{ "UI/popup/backButton", new Vector2(250, -200) },
		{ "UI/popup/googlePlaySignInButton", new Vector2(0, -200) },
		{ "UI/popup/googlePlayLeaderboardsButton", new Vector2(-250, -200) },
		{ "UI/popup/googlePlayAchievementsButton", new Vector2(250, -200) },
		{ "UI/popup/payByMobileButton", new Vector2(0, -400) },
		{ "UI/hintBar", new Vector2(0, 600) },
	};

	/// <summary>Touch areas that are no button sprite: tap-to-play under the home tab, the lists' drag areas.</summary>
	static readonly Dictionary<string, Vector2> touchBoxSizes = new Dictionary<string, Vector2>
	{
		{ "UI/homeScreen/tabs/homeTab/touchBox1", new Vector2(1400, 900) },
		{ "UI/homeScreen/tabs/homeTab/touchBox2", new Vector2(1400, 900) },
	};

	/// <summary>Arrays of text and sprite rows: the type, its field and how many rows its code indexes.</summary>
	static readonly Tuple<Type, string, int>[] arrays =
	{
		Tuple.Create(typeof(StatsTab), "lhs", 8), Tuple.Create(typeof(StatsTab), "rhs", 8),
		Tuple.Create(typeof(FacebookPopup), "labels", 2), Tuple.Create(typeof(SaveMeBox), "extraText", 3),
		Tuple.Create(typeof(FridgePrizesPopup), "quantityLabels", 4), Tuple.Create(typeof(InfoPopup), "infoText", 2),
		Tuple.Create(typeof(CollectionScrollingListItem), "ownedIcons", 3), Tuple.Create(typeof(CollectionScrollingListItem), "notOwnedIcons", 3),
		Tuple.Create(typeof(BoostsTabItem), "upgradeLevels", 6),
		Tuple.Create(typeof(GarageTab), "spannersText", 2), Tuple.Create(typeof(GarageTab), "nutsText", 2),
		Tuple.Create(typeof(VariationSelector), "buttons", 4), Tuple.Create(typeof(VariationSelector), "selectedMarks", 4),
		Tuple.Create(typeof(VariationSelector), "ownedMarks", 4), Tuple.Create(typeof(VariationSelector), "ownedButNotSelectedMarks", 4),
	};

	static partial void UiPlaceholders()
	{
		GameObject ui = objects.TryGetValue("UI", out ui) ? ui : null;
		if (ui == null)
			return;
		UI root = ui.GetComponent<UI>();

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

		// Arrays of rows, in the order their readers index them.
		foreach (NavButtonGroup group in ui.GetComponentsInChildren<NavButtonGroup>(true))
			group.navButtons = Rows<NavButton>(group);
		foreach (MissionBoxGroup group in ui.GetComponentsInChildren<MissionBoxGroup>(true))
			group.boxes = Rows<MissionBox>(group);
		foreach (DailyChallengeBoxGroup group in ui.GetComponentsInChildren<DailyChallengeBoxGroup>(true))
			group.boxes = Enumerable.Range(0, 5).Select(i => Child<DailyChallengeBox>(group, "day" + i, b => b.index = i)).ToArray();
		foreach (var rows in arrays)
			foreach (Component c in ui.GetComponentsInChildren<Component>(true).Concat(root.infoPopupPrefab.GetComponentsInChildren<Component>(true)).Where(rows.Item1.IsInstanceOfType))
			{
				FieldInfo f = rows.Item1.GetField(rows.Item2);
				Type item = f.FieldType.GetElementType();
				Array a = Array.CreateInstance(item, rows.Item3);
				for (int i = 0; i < a.Length; i++)
				{
					var go = new GameObject(rows.Item2 + i);
					go.transform.parent = c.transform;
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

		// A popup's buttons sit in the graphics root it hides and shows.
		foreach (Component popup in ui.GetComponentsInChildren<Component>(true).Concat(new[] { root.infoPopupPrefab })
			.Where(c => c is InfoPopup || c is FacebookPopup || c is HouseAds || c is SaveMeBox).ToList())
		{
			GameObject gfx = (GameObject)popup.GetType().GetField(popup is SaveMeBox ? "uiRoot" : "gfx").GetValue(popup);
			foreach (Button button in popup.GetComponentsInChildren<Button>(true).Where(b => b.transform.parent == popup.transform).ToList())
				button.transform.parent = gfx.transform;
		}

		// Blank sprites: every mesh gets a blank material, buttons get a size, so their touch boxes fit them.
		foreach (MeshRenderer renderer in ui.GetComponentsInChildren<MeshRenderer>(true))
			if (renderer.sharedMaterial == null)
				renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		foreach (Button button in ui.GetComponentsInChildren<Button>(true))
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
		foreach (Transform t in ui.GetComponentsInChildren<Transform>(true))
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
