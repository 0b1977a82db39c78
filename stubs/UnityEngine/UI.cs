// Stand-in for UnityEngine (Unity 4.6 API): RectTransform, UnityEngine.Events and the UnityEngine.UI types the game uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// RectTransform fields drive no layout here; UnityEvent calls a snapshot of its listeners in
	/// the order added.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { _listeners.Add(call); }
		public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
		public void RemoveAllListeners() { _listeners.Clear(); }
		public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
	}

	public class GraphicRaycaster : MonoBehaviour { }
}
