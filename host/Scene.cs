// The start: builds the objects of the game's scene in code, as Unity would load them, for the host and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene is laid out in scene.txt, one object a line: its path, its components and the plain values of
/// their inspector fields (`path Type,Type field=value`). Types not in the build are skipped. Inspector fields
/// that hold a component and are left empty are wired as the editor would have: to the object below named
/// like the field, else to the only object of that type, else to a new child named like the field. A field named
/// *Prefab (or prefab) points to a registered prefab: the object below named like it, taken out of the scene, else a blank one.
/// </summary>
public static partial class Scene
{
	/// <summary>The config texts (data/ of the repository), copied beside the program.</summary>
	public static string dataFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "data");
	/// <summary>The first level's layout: the managers, loaded at the start.</summary>
	public static string[] layoutFiles = { "scene.txt" };
	/// <summary>The game's level, which Main loads once Config is read: its name and its layout files (the UI, the run's world).</summary>
	public static string gameLevel = "Game";
	public static string[] gameLevelFiles = { "ui.txt", "run.txt" };

	static readonly Assembly game = typeof(Data).Assembly;
	static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

	/// <summary>Resets the world and builds the first level; persistentDataPath keeps the save between two builds.</summary>
	public static void Build(string persistentDataPath = null)
	{
		StandIn.Reset();
		// A launch starts the random numbers (chunk choice, pickups...) afresh, whatever ran before it.
		UnityEngine.Random.seed = 0;
		if (persistentDataPath != null)
			StandIn.SetPersistentDataPath(persistentDataPath);
		// Toolbox.Coroutines makes its shared coroutine host (Task's default) once, in a static constructor;
		// a build is a new launch, so the host (its private Surrogate script, kept on level loads) is made again once Reset
		// has destroyed it.
		if (Toolbox.Coroutines.surrogate == null)
		{
			var surrogate = new GameObject("[Toolbox.Coroutines.Surrogate]");
			UnityEngine.Object.DontDestroyOnLoad(surrogate);
			typeof(Toolbox.Coroutines).GetField("_surrogate", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, surrogate.AddComponent(typeof(Toolbox.Coroutines).GetNestedType("Surrogate", BindingFlags.NonPublic)));
		}
		// Static events outlive Reset; the handlers of the last build's (destroyed) objects are dropped.
		foreach (Type type in game.GetTypes().Concat(typeof(FuseSDK).Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && f.GetValue(null) is Delegate d)
					f.SetValue(null, d.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object o) || o != null).Aggregate((Delegate)null, Delegate.Combine));
				else if (type.Assembly == typeof(FuseSDK).Assembly && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					ResetPluginField(f);
		objects.Clear();
		Store.ListShopProducts();
		StandIn.RegisterLevel("Start", () => Load(layoutFiles));
		StandIn.RegisterLevel(gameLevel, () => Load(gameLevelFiles, () => { UiPlaceholders(); RunPlaceholders(); }));
		Load(layoutFiles);
	}

	/// <summary>The SDK stand-ins' values as the first launch found them.</summary>
	static readonly Dictionary<FieldInfo, object> pluginStart = new Dictionary<FieldInfo, object>();

	/// <summary>The SDK stand-ins start a launch as a new process does: their lists empty (sessions' permissions, caches,
	/// what the game sent), their other values as the first launch found them (signed out, no answer set).</summary>
	static void ResetPluginField(FieldInfo f)
	{
		object now = f.GetValue(null), start;
		if (now is System.Collections.IList list)
			list.Clear();
		else if (now is System.Collections.IDictionary dictionary)
			dictionary.Clear();
		else if (!pluginStart.TryGetValue(f, out start))
			pluginStart[f] = now;
		else if (!f.IsInitOnly)
			f.SetValue(null, start);
	}

	/// <summary>Makes the objects of the layout files, wires them, gives them their art and activates them (Awake and OnEnable run).</summary>
	static void Load(string[] files, Action art = null)
	{
		var before = new HashSet<GameObject>(objects.Values);
		var created = new List<Component>();
		foreach (string raw in files.SelectMany(f => File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, f))))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			GameObject go = Object(words[0]);
			var added = new List<Component>();
			foreach (string typeName in words.Length > 1 ? words[1].Split(',') : new string[0])
			{
				Type type = game.GetType(typeName) ?? typeof(FuseSDK).Assembly.GetType(typeName) ?? typeof(Component).Assembly.GetType("UnityEngine." + typeName);
				if (type != null)
					added.Add(go.GetComponent(type) ?? go.AddComponent(type));
			}
			foreach (string assignment in words.Skip(2))
			{
				string[] kv = assignment.Split('=', 2);
				if (kv[0] == "tag") { go.tag = kv[1]; continue; }
				if (kv[0] == "layer") { go.layer = int.Parse(kv[1]); continue; }
				foreach (Component c in added)
					SetValue(c, kv[0], kv[1]);
			}
			created.AddRange(added);
		}
		DataAsset dataAsset = LoadDataAsset();
		foreach (Data data in created.OfType<Data>())
			data.dataAsset = dataAsset;
		foreach (DataDownload download in created.OfType<DataDownload>())
			download.dataAsset = dataAsset;
		foreach (AudioClips clips in created.OfType<AudioClips>())
			clips.mappings = Enum.GetValues(typeof(AudioClipId)).Cast<AudioClipId>().Select(id => new AudioClips.ClipMapping
			{ id = id, audioClips = new[] { AudioClip.Create(id.ToString(), 0, 1, 44100, false) } }).ToArray();
		for (int i = 0; i < created.Count; i++)
			Wire(created[i], created);
		if (art != null)
			art();
		foreach (GameObject root in objects.Values.Where(o => o.transform.parent == null && !before.Contains(o)).ToList())
			root.SetActive(true);
	}

	/// <summary>Blank placeholder art and the other editor-made values the UI needs (UiArt.cs).</summary>
	static partial void UiPlaceholders();
	/// <summary>Blank placeholder art and the other editor-made values the run's world needs (RunArt.cs).</summary>
	static partial void RunPlaceholders();

	/// <summary>The object at a path like "UI/homeScreen/tabs", made (inactive at the root) if missing.</summary>
	static GameObject Object(string path)
	{
		GameObject go;
		if (objects.TryGetValue(path, out go) && go != null)
			return go;
		int slash = path.LastIndexOf('/');
		go = new GameObject(path.Substring(slash + 1));
		if (slash < 0)
			go.SetActive(false);
		else
			go.transform.parent = Object(path.Substring(0, slash)).transform;
		objects[path] = go;
		return go;
	}

	static IEnumerable<T> Find<T>() where T : Component
	{
		return objects.Values.SelectMany(o => o.GetComponents<T>());
	}

	/// <summary>Sets a plain field; a dotted name (android.appId) sets a field of a settings block.</summary>
	static void SetValue(object c, string name, string value)
	{
		string[] path = name.Split('.', 2);
		var f = c.GetType().GetField(path[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (f == null)
			return;
		if (path.Length > 1)
		{
			SetValue(f.GetValue(c), path[1], value);
			return;
		}
		Type t = f.FieldType;
		f.SetValue(c, t.IsEnum ? Enum.Parse(t, value) : t == typeof(string) ? value : Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture));
	}

	static IEnumerable<FieldInfo> InspectorFields(Type type)
	{
		for (; type != null && type.Assembly == game; type = type.BaseType)
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
					yield return f;
	}

	/// <summary>Fills the empty component fields of c as the editor's scene would have them.</summary>
	static void Wire(Component c, List<Component> created)
	{
		foreach (FieldInfo f in InspectorFields(c.GetType()))
		{
			Type t = f.FieldType;
			bool plain = t == typeof(Transform) || t == typeof(GameObject);
			if (!(plain || typeof(Component).IsAssignableFrom(t)) || (f.GetValue(c) as UnityEngine.Object) != null)
				continue;
			Transform named = c.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == f.Name);
			if (plain)
			{
				Transform tr = named ?? new GameObject(f.Name).transform;
				tr.parent = tr.parent ?? c.transform;
				f.SetValue(c, t == typeof(GameObject) ? (object)tr.gameObject : tr);
				continue;
			}
			Component target = named != null ? named.GetComponent(t) : null;
			bool isPrefab = f.Name.EndsWith("Prefab") || f.Name == "prefab";
			if (target != null && isPrefab)
			{
				// The object laid out under the field's name is the prefab: an asset, out of the scene and out of the
				// level's paths, so that a load of the level again lays out a new one.
				target.gameObject.SetActive(false);
				target.transform.parent = null;
				foreach (string path in objects.Where(o => o.Value != null && o.Value.transform.IsChildOf(target.transform)).Select(o => o.Key).ToList())
					objects.Remove(path);
				StandIn.RegisterResource(f.Name, target.gameObject);
				target.gameObject.SetActive(true);
			}
			if (target == null && isPrefab)
			{
				var prefab = new GameObject(f.Name);
				prefab.SetActive(false);
				target = prefab.AddComponent(t);
				StandIn.RegisterResource(f.Name, prefab);
				prefab.SetActive(true);
				Wire(target, created);
			}
			if (target == null)
			{
				var all = objects.Values.SelectMany(o => o.GetComponents(t)).Distinct().ToList();
				if (all.Count == 1 && !all[0].transform.IsChildOf(c.transform))
					target = all[0];
			}
			if (target == null && Depth(c.transform) < 8)
			{
				GameObject child = named != null ? named.gameObject : new GameObject(f.Name);
				child.transform.parent = c.transform;
				target = child.AddComponent(t);
				created.Add(target);
			}
			f.SetValue(c, target);
		}
	}

	static int Depth(Transform t)
	{
		int d = 0;
		for (; t.parent != null; t = t.parent)
			d++;
		return d;
	}

	/// <summary>The live object at a path of names like "UI/homeScreen/tabs/homeTab/playButton".</summary>
	public static GameObject Path(string path)
	{
		return StandIn.AllGameObjects.FirstOrDefault(o => Name(o) == path);
	}

	/// <summary>An object's path of names from its root; the second of two children of one name is "name#2", and so on.</summary>
	public static string Name(GameObject go)
	{
		Transform parent = go.transform.parent;
		if (parent == null)
			return go.name;
		int twins = 0;
		for (int i = 0; i < parent.childCount && parent.GetChild(i) != go.transform; i++)
			if (parent.GetChild(i).name == go.name)
				twins++;
		return Name(parent.gameObject) + "/" + go.name + (twins > 0 ? "#" + (twins + 1) : "");
	}

	/// <summary>Where on the screen an object is seen, through the camera its touch box uses.</summary>
	public static Vector2 ScreenPoint(GameObject go)
	{
		TouchBox box = go.GetComponent<TouchBox>();
		Camera cam = box != null && box.camera != null ? box.camera : Helper.FindFirstOrthoCameraThatRendersLayer(go.layer);
		Vector3 world = go.transform.position + (box != null ? (Vector3)box.offset : Vector3.zero);
		return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : new Vector2(world.x, world.y);
	}

	static bool OnScreen(GameObject go)
	{
		Vector2 p = ScreenPoint(go);
		return p.x >= 0 && p.y >= 0 && p.x <= UnityEngine.Screen.width && p.y <= UnityEngine.Screen.height;
	}

	/// <summary>Whether an object is on view: active, on the screen, and a text or button on it not hidden.</summary>
	public static bool OnView(GameObject go)
	{
		SpriteMeshGlyphExt text = go.GetComponent<SpriteMeshGlyphExt>();
		Button button = go.GetComponent<Button>();
		return go.activeInHierarchy && OnScreen(go) && (text == null || text.visible) && (button == null || (button.enabled && button.isVisible));
	}

	/// <summary>What the screen shows: the game state, the screen and tab, and the texts and buttons on view.</summary>
	public static string Describe()
	{
		var sb = new System.Text.StringBuilder();
		sb.AppendLine("state: " + GameStateManager.state);
		UI ui = UI.instance;
		if (ui != null && ui.currentScreen != null)
		{
			UITab tab = ui.currentScreen.tabGroup != null ? ui.currentScreen.tabGroup.currentTab : null;
			sb.AppendLine("screen: " + ui.currentScreen.name + (tab != null ? "  tab: " + tab.name : ""));
		}
		foreach (GameObject go in StandIn.AllGameObjects.Where(OnView))
		{
			SpriteMeshGlyphExt text = go.GetComponent<SpriteMeshGlyphExt>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				sb.AppendLine("text " + Name(go) + ": " + text.text.Replace("\n", " "));
			Button button = go.GetComponent<Button>();
			if (button != null)
				sb.AppendLine("button " + Name(go) + " (" + button.state + ")");
		}
		return sb.ToString().TrimEnd();
	}

	/// <summary>A DataAsset whose android list holds every text of data/ as a TextAsset named after its file.</summary>
	public static DataAsset LoadDataAsset()
	{
		var list = ScriptableObject.CreateInstance<DataListAsset>();
		list.name = "data";
		list.textAssets = Directory.GetFiles(dataFolder).OrderBy(f => f)
			.Select(f => new TextAsset(System.IO.Path.GetFileNameWithoutExtension(f), File.ReadAllText(f))).ToArray();
		var asset = ScriptableObject.CreateInstance<DataAsset>();
		asset.android = list;
		return asset;
	}
}
