using UnityEngine;

/// <summary>
/// Message and geometry helpers. Messages never require a receiver.
/// </summary>
public static class SpongeUtils
{
    public static void BroadcastAll(string msg)
    {
        BroadcastAll(msg, null);
    }

    /// <summary>
    /// Sends msg to every active root object and all its children.
    /// </summary>
    public static void BroadcastAll(string msg, object arg)
    {
        foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (g && g.activeInHierarchy && g.transform.parent == null)
            {
                g.BroadcastMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Sends msg to each child of parent (and its children) except exclude.
    /// </summary>
    public static void BroadcastAllExclude(Transform parent, Transform exclude, string msg, object arg)
    {
        foreach (Transform child in ChildList(parent))
        {
            if (child != exclude)
            {
                child.gameObject.BroadcastMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public static Vector2 Direction2D(Vector3 from, Vector3 to)
    {
        return new Vector2(to.x - from.x, to.y - from.y);
    }

    /// <summary>
    /// Degrees of the line from->to, counterclockwise from the x axis (-180..180).
    /// </summary>
    public static float Angle2D(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }

    public static void DestroyAllChild(Transform t)
    {
        foreach (Transform child in ChildList(t))
        {
            Object.Destroy(child.gameObject);
        }
    }

    static Transform[] ChildList(Transform t)
    {
        Transform[] list = new Transform[t.childCount];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = t.GetChild(i);
        }
        return list;
    }
}
