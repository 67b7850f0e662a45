// The scene wiring that Unity keeps in the editor, written as code: objects, prefabs, UI buttons and pointer events.
using System;
using UnityEngine;

/// <summary>
/// PointerEvents holds two callbacks, down and up, for other code to set and invoke. Build makes
/// named, tagged GameObjects, optionally parented and placed, can add a component to a new one, and
/// makes tagged prefabs through Engine.NewPrefab.
/// </summary>
public class PointerEvents : MonoBehaviour
{
    public Action down;
    public Action up;
}

public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        if (parent != null)
        {
            // Passing false keeps local values, so the position set next is relative to the
            // parent.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Returns the added component, not the new GameObject.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = "Untagged") where T : Component
    {
        return Obj(name, parent, position, tag).AddComponent<T>();
    }

    public static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Engine.NewPrefab(name);
        go.tag = tag;
        return go;
    }
}
