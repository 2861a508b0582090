// The start: the engine's part. It registers the scenes the game loads by name, loads Title and
// turns typed commands into the touches, keys and physics reports the engine would deliver.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// Every frame advances a fixed 1/60 s, so half a second of game time is 30 frames.
    /// </summary>
    const float step = 1f / 60f;

    public static void Boot()
    {
        foreach (string scene in new[] { "Title", "Map", "Infinity" })
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Scenes", scene + ".scene");
            // The lambda reads the file when the scene is loaded, not now; file is declared inside
            // the loop, so each scene keeps its own path.
            Engine.scenes[scene] = () => Engine.Adopt(ObjectText.Parse(File.ReadAllText(file)));
        }
        SceneManager.LoadScene("Title");
        // The first frame loads Title; the second runs its Start, as before the player sees it.
        Engine.Frame(step);
        Engine.Frame(step);
    }

    public static void Frames(float seconds)
    {
        // Rounds to whole frames: 0.5 s gives 30 frames and 0.01 s gives 1 (0.6 rounded); the loop
        // stops early once the game quits.
        for (int i = 0; i < Math.Round(seconds / step) && !Engine.quit; i++) Engine.Frame(step);
    }

    /// <summary>
    /// Uses the invariant culture, so 1.5 parses the same on any locale; text that is not a number
    /// throws FormatException.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// GameObject.Find sees only active objects; on a miss the caller drops the command.
    /// </summary>
    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) Console.WriteLine("no active object " + path);
        return go;
    }

    /// <summary>Runs one command, then half a second of frames. False once the game has quit.</summary>
    public static bool Do(string line)
    {
        // Splits into at most three parts: command, first argument and the rest of the line. So
        // type keeps the spaces in its text, and press gets "x y" in a[2].
        string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        GameObject go;
        switch (a.Length == 0 ? "" : a[0])
        {
            case "click":
                // A click is a press, one frame, then a release at the same point; the touch has
                // not moved, so UICamera sends OnClick.
                if ((go = Find(a[1])) == null) break;
                UICamera.Press(go, ScreenPoint(go));
                Engine.Frame(step);
                UICamera.Release();
                break;
            case "press":
                string[] xy = a[2].Split(' ');
                if ((go = Find(a[1])) != null) UICamera.Press(go, new Vector2(F(xy[0]), F(xy[1])));
                break;
            case "move":
                UICamera.Move(new Vector2(F(a[1]), F(a[2])));
                break;
            case "release":
                UICamera.Release();
                break;
            case "key":
                // Any key command presses Escape; its argument is not read.
                Input.PressKey(KeyCode.Escape);
                break;
            case "type":
                if ((go = Find(a[1])) != null) go.GetComponent<UIInput>().value = a.Length > 2 ? a[2] : "";
                break;
            case "wait":
                // Do adds half a second afterwards, so wait 1 runs 60 + 30 = 90 frames.
                Frames(F(a[1]));
                break;
            case "trigger":
                // The physics engine reports the object inside the other's collider.
                GameObject other = Find(a[2]);
                if ((go = Find(a[1])) == null || other == null) break;
                // Only go receives OnTriggerEnter2D, with other's Collider2D, after being moved
                // onto other.
                go.transform.position = other.transform.position;
                go.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
                break;
            case "collide":
                if ((go = Find(a[1])) == null) break;
                // The velocity is set before the message, so a handler reading the body sees it:
                // collide Ball 5 gives (0, -5).
                go.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -F(a[2]));
                go.SendMessage("OnCollisionEnter2D", new Collision2D(), SendMessageOptions.DontRequireReceiver);
                break;
            case "pause":
            case "resume":
                Engine.SendToAll("OnApplicationPause", a[0] == "pause");
                break;
            case "show":
                foreach (GameObject root in Engine.Roots())
                    Show(root.transform, "", a.Length > 1 ? a[1] : null);
                break;
            case "quit":
                Engine.quit = true;
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command " + a[0]);
                break;
        }
        // Every command, even an unknown or empty one, is followed by 30 frames; after quit none
        // run.
        Frames(0.5f);
        return !Engine.quit;
    }

    static Vector2 ScreenPoint(GameObject go)
    {
        Vector3 p = Camera.main.transform.InverseTransformPoint(go.transform.position);
        // An object at the camera's centre gives (360, 640); the camera's projection is not
        // applied.
        return new Vector2(p.x + 360, p.y + 640);
    }

    /// <summary>The renderer stand-in: the active objects with their labels' texts, fonts and sprites.</summary>
    static void Show(Transform t, string indent, string path)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        string here = PathOf(t);
        bool inside = path == null || here == path || here.StartsWith(path + "/");
        if (inside)
        {
            UILabel label = t.GetComponent<UILabel>();
            UI2DSprite sprite = t.GetComponent<UI2DSprite>();
            Console.WriteLine(indent + t.name + (label != null ? " \"" + label.text + "\"" : "")
                + (sprite != null && sprite.sprite2D != null ? " <" + sprite.sprite2D.name + ">" : "")
                + string.Format(CultureInfo.InvariantCulture, " @{0:0},{1:0}", t.position.x, t.position.y)
                + (label != null && label.trueTypeFont != null ? " font=" + label.trueTypeFont.name + " " + label.fontSize : "")
                + (Math.Round(t.localRotation.eulerAngles.z) != 0 ? " r=" + Math.Round(t.localRotation.eulerAngles.z) : ""));
            indent += "  ";
        }
        else if (!path.StartsWith(here + "/")) return;
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent, path);
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    public static void Main()
    {
        Boot();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            if (!Do(line)) break;
    }
}
