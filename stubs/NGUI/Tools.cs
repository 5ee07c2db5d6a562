// Stand-in for NGUI's helpers (NGUITools, NGUIMath, NGUIText, RealTime, BetterList<T>): real
// where they compute; NGUIText lays out no glyphs.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // A copy of prefab under parent, with local position, rotation and scale reset and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}

public static class NGUIMath
{
    // Unclamped linear interpolation.
    public static float Lerp(float from, float to, float factor)
    {
        return from * (1f - factor) + to * factor;
    }
}

public static class NGUIText
{
    public static void Update(bool request)
    {
    }

    public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
    {
    }

    public static void PrintApproximateCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
    {
    }
}

public class RealTime : MonoBehaviour
{
    // The frame time, not scaled by Time.timeScale.
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}

public class BetterList<T>
{
    private List<T> mItems = new List<T>();

    // The items, or null when there are none (as NGUI's trimmed buffer).
    public T[] ToArray()
    {
        return mItems.Count > 0 ? mItems.ToArray() : null;
    }

    public void Clear()
    {
        mItems.Clear();
    }
}
