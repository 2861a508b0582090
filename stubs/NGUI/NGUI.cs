// Stand-in for the NGUI user-interface library (not NGUI): widgets hold their values, tables lay
// their children out, and UICamera hands the host's touches to the touched object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;

    public void MakePixelPerfect()
    {
        if (sprite2D == null) return;
        width = (int)sprite2D.rect.width;
        height = (int)sprite2D.rect.height;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;
    public Font trueTypeFont;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector2 clipOffset;
    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }
}

/// <summary>A drag on it moves its panel along the axes it can move on.</summary>
public class UIScrollView : MonoBehaviour
{
    public bool canMoveHorizontally;
    public bool canMoveVertically;

    void OnDrag(Vector2 delta)
    {
        if (!enabled) return;
        Vector3 move = new Vector3(canMoveHorizontally ? delta.x : 0, canMoveVertically ? delta.y : 0, 0);
        transform.localPosition = transform.localPosition + move;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = panel.clipOffset - (Vector2)move;
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

public class UIGrid : MonoBehaviour { }

/// <summary>Lays its children out in rows of `columns` cells, in the order of their names.</summary>
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 cellSize = new Vector2(100, 100);

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
        return list.OrderBy(t => t.name.Length).ThenBy(t => t.name, StringComparer.Ordinal).ToList();
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int column = columns > 0 ? i % columns : i;
            int row = columns > 0 ? i / columns : 0;
            list[i].localPosition = new Vector3(column * cellSize.x, -row * cellSize.y, list[i].localPosition.z);
        }
    }
}

public static class NGUITools
{
    /// <summary>NGUI looks the panel up again here; widgets of this stand-in need nothing.</summary>
    public static void MarkParentAsChanged(GameObject go) { }
}

/// <summary>Moves a panel to a position over time, keeping its content in view.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = before + (target - before) * Math.Min(1f, strength * Time.deltaTime);
        if (Vector3.Distance(after, target) < 0.01f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = panel.clipOffset - (Vector2)(after - before);
    }
}

/// <summary>
/// The touch dispatch: the host presses, drags and releases on an object, which receives
/// OnPress(bool), OnDrag(delta) and OnClick as NGUI sends them. A touch that moved further than
/// the drag threshold is not a click.
/// </summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    static GameObject pressed;
    static Vector2 pressedAt;
    const float dragThreshold = 40f;

    public static void Press(GameObject go, Vector2 pos)
    {
        currentCamera = Camera.main;
        currentTouch.pos = pressedAt = pos;
        pressed = go;
        Input.SetTouch(pos);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
    }

    public static void Move(Vector2 pos)
    {
        Vector2 delta = pos - currentTouch.pos;
        currentTouch.pos = pos;
        Input.SetTouch(pos);
        if (pressed) pressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    public static void Release()
    {
        Input.SetTouch(null);
        GameObject go = pressed;
        pressed = null;
        if (!go) return;
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (Vector2.Distance(currentTouch.pos, pressedAt) < dragThreshold)
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }
}
