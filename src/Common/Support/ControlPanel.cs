using UnityEngine;
using System;
using System.Collections.Generic;

namespace Common.Support
{
	/// <summary>
	/// The debug control panel, drawn with GUILayout in OnGUI while shown; Android's menu key shows
	/// and hides it. Its pages are the active components implementing IControlPanelDrawer, listed
	/// by type name as buttons across the top, with the chosen page drawn below them. Components
	/// implementing IControlPanelEventHandler are told of the panel's events.
	/// </summary>
	public class ControlPanel : MonoBehaviour
	{
		/// <summary>
		/// One page: the component and its drawer, which are the same object.
		/// </summary>
		public class Drawer
		{
			public string name;
			public Component component;
			public IControlPanelDrawer drawer;
		}

		const int pagesPerRow = 5;
		const float buttonWidth = 0.19f;
		const float buttonHeight = 0.04f;

		private static ControlPanel _instance;
		public static ControlPanel instance { get { return _instance; } }
		public static ControlPanel Instance { get { return _instance; } }

		public static Action onInitialised;
		public static Action onShow;
		public static Action onHide;
		public static Action onChangePage;

		/// <summary>
		/// The page shown below the page list; null until a page button is pressed.
		/// </summary>
		public Drawer currentDrawer { get; private set; }

		List<Drawer> drawers = new List<Drawer> ();
		List<Component> handlers = new List<Component> ();
		bool shown;

		/// <summary>
		/// Makes the panel on its own object, kept across level loads. Handlers found now get
		/// Register and Initialise at once, and Start on the next frame.
		/// </summary>
		public static void Create()
		{
			GameObject go = new GameObject ("ControlPanel");
			DontDestroyOnLoad (go);
			go.AddComponent<ControlPanel> ();
		}

		void Awake()
		{
			_instance = this;

			List<Component> found = FindPages ();
			Send (found, ControlPanelEvent.Register);
			Send (found, ControlPanelEvent.Initialise);

			if (onInitialised != null) {
				onInitialised ();
			}
		}

		void Start()
		{
			Send (handlers, ControlPanelEvent.Start);
		}

		void Update()
		{
			if (Input.GetKeyDown (KeyCode.Menu)) {
				if (shown) {
					Hide ();
				} else {
					Show ();
				}
			}
		}

		public void Show()
		{
			if (shown) {
				return;
			}
			shown = true;

			// Pages that appeared since the last look (e.g. after a level load) are set up first.
			List<Component> found = FindPages ();
			Send (found, ControlPanelEvent.Register);
			Send (found, ControlPanelEvent.Initialise);
			Send (found, ControlPanelEvent.Start);

			Send (handlers, ControlPanelEvent.Show);
			if (onShow != null) {
				onShow ();
			}
		}

		public void Hide()
		{
			if (!shown) {
				return;
			}
			shown = false;

			Send (handlers, ControlPanelEvent.Hide);
			if (onHide != null) {
				onHide ();
			}
		}

		void ChangePage(Drawer drawer)
		{
			currentDrawer = drawer;

			Send (handlers, ControlPanelEvent.ChangePage);
			if (onChangePage != null) {
				onChangePage ();
			}
		}

		/// <summary>
		/// Drops pages whose objects are gone, adds the new ones (sorted by name) and returns the
		/// event handlers not seen before.
		/// </summary>
		List<Component> FindPages()
		{
			drawers.RemoveAll (d => d.component == null);
			handlers.RemoveAll (h => h == null);
			if (currentDrawer != null && currentDrawer.component == null) {
				currentDrawer = null;
			}

			List<Component> found = new List<Component> ();
			foreach (MonoBehaviour mb in FindObjectsOfType (typeof(MonoBehaviour))) {
				if (mb is IControlPanelDrawer && !drawers.Exists (d => d.component == mb)) {
					Drawer drawer = new Drawer ();
					drawer.name = mb.GetType ().Name;
					drawer.component = mb;
					drawer.drawer = (IControlPanelDrawer)mb;
					drawers.Add (drawer);
				}
				if (mb is IControlPanelEventHandler && !handlers.Contains (mb)) {
					handlers.Add (mb);
					found.Add (mb);
				}
			}
			drawers.Sort ((a, b) => string.CompareOrdinal (a.name, b.name));
			return found;
		}

		static void Send(List<Component> to, ControlPanelEvent e)
		{
			// A copy, as a handler may hide the panel or destroy objects while being told.
			foreach (Component c in to.ToArray ()) {
				if (c != null) {
					((IControlPanelEventHandler)c).OnEvent (e);
				}
			}
		}

		void OnGUI()
		{
			if (!shown) {
				return;
			}

			if (currentDrawer != null && currentDrawer.component == null) {
				currentDrawer = null;
			}

			GUI.enabled = true;
			GUILayoutOption[] lo = CP.LO (buttonWidth, buttonHeight);

			// Close, the page shown, then the page list; the current page's button is greyed out.
			GUILayout.BeginArea (new Rect (0f, 0f, Screen.width, Screen.height), GUI.skin.box);

			GUILayout.BeginHorizontal ();
			if (GUILayout.Button ("Close", lo)) {
				Hide ();
			}
			GUILayout.Label (currentDrawer != null ? currentDrawer.name : string.Empty, CP.LO (1f - buttonWidth, buttonHeight));
			GUILayout.EndHorizontal ();

			int rows = 1;
			for (int i = 0; i < drawers.Count; i += pagesPerRow) {
				GUILayout.BeginHorizontal ();
				for (int j = i; j < i + pagesPerRow && j < drawers.Count; ++j) {
					Drawer drawer = drawers [j];
					GUI.enabled = drawer != currentDrawer && drawer.component != null;
					if (GUILayout.Button (drawer.name, lo)) {
						ChangePage (drawer);
					}
				}
				GUI.enabled = true;
				GUILayout.EndHorizontal ();
				++rows;
			}

			GUILayout.EndArea ();

			// The page has the rest of the screen below the list.
			if (shown && currentDrawer != null) {
				float top = CP.PH ((rows + 0.5f) * buttonHeight);
				Rect r = new Rect (0f, top, Screen.width, Screen.height - top);
				GUILayout.BeginArea (r);
				currentDrawer.drawer.Draw (r);
				GUILayout.EndArea ();
				GUI.enabled = true;
			}
		}
	}
}
