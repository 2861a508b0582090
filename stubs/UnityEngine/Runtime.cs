// Stand-in for the Unity engine (not the engine): time, input, application, saved preferences,
// scene loading, web requests and the Android bridge to the phone side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        internal static float time;
    }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static List<KeyCode> keysDown = new List<KeyCode>();
        internal static List<Touch> touches = new List<Touch>();
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>The host: a key goes down for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>The host: one finger held at a screen point, or lifted with null.</summary>
        public static void SetTouch(Vector2? position)
        {
            touches.Clear();
            if (position.HasValue) touches.Add(new Touch { position = position.Value });
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Setting this has no effect here; on a device Unity uses it to control when the screen
        /// dims.
        /// </summary>
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        /// <summary>The same for this user on this machine, start after start.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>GAME_LANGUAGE names the phone's language; English when unset.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out language) ? language : SystemLanguage.English;
            }
        }

        /// <summary>GAME_DATA_PATH picks the folder of saved data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always a local network whatever the machine's connection; Unity reports the device's
        /// actual reachability, NotReachable included.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", null);
            Engine.quit = true;
        }
    }

    /// <summary>Saved values, kept in a file under persistentDataPath between starts.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                        foreach (string line in System.IO.File.ReadAllLines(File))
                        {
                            string[] kv = line.Split('\t');
                            if (kv.Length == 2) values[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
                        }
                }
                return values;
            }
        }

        static void Save()
        {
            System.IO.File.WriteAllLines(File, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }

        public static string GetString(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each SetString rewrites the whole file at once; Unity keeps changes in memory and
            // writes them on PlayerPrefs.Save or at quit.
            Save();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>The host: forget what was read, so the file is read again (a new start).</summary>
        public static void Reload() { values = null; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A real HTTP request. GAME_SERVER_URL, when set, replaces the scheme and host of every
    /// request, so the game reaches a server on this machine.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text;
        public string error;
        public bool isDone;
        internal System.Threading.Tasks.Task task;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (!string.IsNullOrEmpty(server))
                url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (h.Value == null) continue;
                if (h.Key == "Content-Type") request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            task = client.SendAsync(request).ContinueWith(t =>
            {
                try
                {
                    HttpResponseMessage response = t.Result;
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode) error = ((int)response.StatusCode).ToString();
                }
                catch (Exception e)
                {
                    error = e.GetBaseException().Message;
                }
                isDone = true;
            });
        }
    }

    /// <summary>The Android bridge. The phone side prints what it receives.</summary>
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            // Nothing reaches Java: the call is only printed, whereas Unity invokes the Java
            // method of that name.
            Console.WriteLine("phone: " + methodName + " " + string.Join(" ", args));
            // The store stand-in answers every purchase unpaid, a frame later, as the phone side
            // sends the game a message.
            if (args.Length > 0 && (string)args[0] == "BILLING")
                Engine.Post(delegate
                {
                    GameObject manager = GameObject.Find("GameManager");
                    if (manager != null) manager.SendMessage("FromNative", "BILLING|error", SendMessageOptions.DontRequireReceiver);
                });
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored and GetStatic gives a fresh object whatever the field name;
        /// Unity finds the Java class and reads that static field.
        /// </summary>
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() { return new T(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            Engine.loads.Add(op);
            return op;
        }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string scene;
        internal bool done;
        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone { get { return done; } }
    }
}

namespace UnityEngine.UI { }
namespace UnityEngine.Networking { }
