/*
 * Extension helpers. For components and GameObjects they clone an object under a parent at a local
 * position, search the parent chain for components, set layers recursively, build a pipe-joined
 * hierarchy path and create child objects. They also parse strings as enums, compare strings
 * ordinally, and edit single Transform axes. Each axis setter copies the Vector3, changes one
 * field and writes it back. Position, localPosition and localScale return struct copies, so
 * editing a field on them directly has no effect.
 */
using System;
using UnityEngine;

public static class ComponentExtensions
{
    public static T Clone<T>(this T comp, Transform parent, Vector3 localPosition) where T : Component
    {
        // Instantiate copies the component's whole GameObject and returns the matching component
        // on the copy.
        var newT = UnityEngine.Object.Instantiate(comp) as T;
        // Reparenting keeps the world position, so the next line then fixes the local offset to
        // the given value.
        newT.transform.parent = parent;
        newT.transform.localPosition = localPosition;
        return newT;
    }

    public static T Clone<T>(this T comp, Transform parent) where T : Component
    {
        return comp.Clone(parent, Vector3.zero);
    }

    public static T Clone<T>(this T comp) where T : Component
    {
        // A null parent leaves the clone at the scene root with local position zero, which is the
        // world origin.
        return comp.Clone(null);
    }

    // Add a new component to the component's GameObject
    //     If the component cannot be added due to RequireComponent dependencies, Unity will print the appropriate error.
    public static T AddComponent<T>(this Component comp) where T : Component
    {
        // The as cast gives null when the component cannot be added.
        return comp.gameObject.AddComponent(typeof(T)) as T;
    }

    // Comptonent
    // Returns the component of Type type in any of the GameObject's parents
    public static T GetComponentAbove<T>(this Component comp) where T : Component
    {
        // The search starts at the parent, so the component's own GameObject is never checked. The
        // nearest ancestor with a T wins.
        var t = comp.transform.parent;
        T component = null;
        while (null != t && null == component)
        {
            component = t.GetComponent<T>();
            t = t.parent;
        }
        return component;
    }

    // Returns all matching components in any of the GameObject's parents
    public static T[] GetComponentsAbove<T>(this Component comp) where T : Component
    {
        // Results are ordered from the nearest parent up to the root.
        var t = comp.transform.parent;
        var components = new System.Collections.Generic.List<T>();
        while (null != t)
        {
            var c = t.GetComponent<T>();
            if (null != c)
                components.Add(c);
            t = t.parent;
        }
        return components.ToArray();
    }
}

public static class GameObjectExtensions
{
    public static GameObject Clone(this GameObject go, Transform parent, Vector3 localPosition)
    {
        GameObject newGo = UnityEngine.Object.Instantiate(go) as GameObject;
        newGo.transform.parent = parent;
        newGo.transform.localPosition = localPosition;
        return newGo;
    }

    public static GameObject Clone(this GameObject go, Transform parent)
    {
        return go.Clone(parent, Vector3.zero);
    }

    public static GameObject Clone(this GameObject go)
    {
        return go.Clone(null);
    }

    // Layers

    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        // iterate through this game object and its children
        var transforms = gameObject.GetComponentsInChildren<Transform>();
        foreach (var it in transforms)
            it.gameObject.layer = layer;
    }

    // Path

    public static string GetPath(this GameObject gameObject)
    {
        // Only the nearest 16 names are kept. When that limit is hit, the path is prefixed with
        // "...|". For example, C under B under root A gives "A|B|C".
        const int maxDepth = 16;
        var names = new string[maxDepth];

        var t = gameObject.transform;
        int index = 0;
        while (null != t && index < maxDepth)
        {
            names[index++] = t.name;
            t = t.parent;
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (index == maxDepth)
        {
            sb.Append("...|");
        }
        // Names were gathered from leaf to root, so they are read backwards to print the root
        // first.
        for (int i = index - 1; i >= 0; i--)
        {
            sb.Append(names[i]);
            if (i > 0)
            {
                sb.Append("|");
            }
        }
        return sb.ToString();
    }

    public static T CreateChildAndAddComponent<T>(this GameObject gameObject, string name = null) where T : Component
    {
        // The default name wraps the full type name in brackets, for example
        // "[UnityEngine.BoxCollider]".
        if (null == name)
            name = string.Format("[{0}]", typeof(T).ToString());
        var go = new GameObject(name);
        go.transform.parent = gameObject.transform;
        return go.AddComponent<T>();
    }
}

public static class StringExtensions
{
    public static ENUM ParseEnum<ENUM>(this string s, bool ignoreCase = true)
    {
        // Enum.Parse throws ArgumentException for an unknown name and also accepts numeric
        // strings. Case is ignored unless ignoreCase is false.
        return (ENUM)Enum.Parse(typeof(ENUM), s, ignoreCase);
    }

    public static bool IsSameAs(this string s, string other)
    {
        // Compares case-sensitively by character code with no culture rules. Two null strings
        // count as equal.
        return String.CompareOrdinal(s, other) == 0;
    }
}

public static class TransformExtensions
{
    public static void SetPositionX(this Transform transform, float val)
    {
        var pos = transform.position;
        pos.x = val;
        transform.position = pos;
    }

    public static void SetPositionY(this Transform transform, float val)
    {
        var pos = transform.position;
        pos.y = val;
        transform.position = pos;
    }

    public static void SetPositionZ(this Transform transform, float val)
    {
        var pos = transform.position;
        pos.z = val;
        transform.position = pos;
    }

    public static void SetLocalPositionX(this Transform transform, float val)
    {
        var localPos = transform.localPosition;
        localPos.x = val;
        transform.localPosition = localPos;
    }

    public static void SetLocalPositionY(this Transform transform, float val)
    {
        var localPos = transform.localPosition;
        localPos.y = val;
        transform.localPosition = localPos;
    }

    public static void SetLocalPositionZ(this Transform transform, float val)
    {
        var localPos = transform.localPosition;
        localPos.z = val;
        transform.localPosition = localPos;
    }

    public static void SetLocalScaleX(this Transform transform, float val)
    {
        var localScale = transform.localScale;
        localScale.x = val;
        transform.localScale = localScale;
    }

    public static void SetLocalScaleY(this Transform transform, float val)
    {
        var localScale = transform.localScale;
        localScale.y = val;
        transform.localScale = localScale;
    }

    public static void SetLocalScaleZ(this Transform transform, float val)
    {
        var localScale = transform.localScale;
        localScale.z = val;
        transform.localScale = localScale;
    }

    public static void OffsetLocalPositionX(this Transform transform, float offset)
    {
        var localPos = transform.localPosition;
        localPos.x += offset;
        transform.localPosition = localPos;
    }

    public static void OffsetLocalPositionY(this Transform transform, float offset)
    {
        var localPos = transform.localPosition;
        localPos.y += offset;
        transform.localPosition = localPos;
    }

    public static void OffsetLocalPositionZ(this Transform transform, float offset)
    {
        var localPos = transform.localPosition;
        localPos.z += offset;
        transform.localPosition = localPos;
    }
}
