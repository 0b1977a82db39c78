// Stand-in for UnityEngine (Unity 4.6 API): Resources (assets the host registered under a path) and TextAsset.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Assets come from a host-filled dictionary keyed by exact path; missing or wrongly typed ones
	/// give null, and unloading does nothing.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object o;
			return path != null && s_assets.TryGetValue(path, out o) && o != null ? o : null;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type, true); }
	}

	public class TextAsset : Object
	{
		readonly string m_text = "";
		public TextAsset() { }
		public TextAsset(string name, string text) { this.name = name; m_text = text ?? ""; }
		public string text { get { return m_text; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_text); } }
		public override string ToString() { return m_text; }
	}
}
