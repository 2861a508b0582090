// Stand-in for the Unity engine (not the engine): Resources loading from the Resources folder
// beside the build, a plain text format for prefabs and scenes, and copying of object trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, Font> builtin = new Dictionary<string, Font>();

        public static Object Load(string path) { return Load(path, null); }

        /// <summary>
        /// Looks only in a Resources folder beside the build, keyed by path and requested type,
        /// whereas Unity reads the Resources folders packed into the player. A path with no
        /// matching file gives null, and so does an extension this stub doesn't turn into the
        /// requested type.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            Object found;
            if (cache.TryGetValue(key, out found)) return found;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            // Each asset is built from little of its file. A prefab gives its first root, a sprite
            // only its pixel size and a font nothing. An audio clip gets a length of 0, unlike
            // Unity, where a clip knows its real length.
            if (type == typeof(TextAsset) || (type == null && (ext == ".xml" || ext == ".txt")))
                asset = new TextAsset { text = File.ReadAllText(file) };
            else if (ext == ".prefab" && (type == null || type == typeof(GameObject)))
                asset = ObjectText.Parse(File.ReadAllText(file))[0];
            else if (ext == ".png" && (type == null || type == typeof(Sprite)))
                asset = new Sprite { rect = PngSize(file) };
            else if (ext == ".wav" && (type == null || type == typeof(AudioClip)))
                asset = new AudioClip();
            else if (ext == ".ttf" && (type == null || type == typeof(Font)))
                asset = new Font();
            else
                return null;
            asset.name = Path.GetFileName(path);
            cache[key] = asset;
            return asset;
        }

        static Rect PngSize(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 24) return new Rect();
            return new Rect(0, 0, b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
        }

        /// <summary>
        /// The type argument is ignored: any path gives a Font, made once per path and cached,
        /// whereas Unity returns a built-in asset of the requested type.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            Font font;
            if (!builtin.TryGetValue(path, out font)) builtin[path] = font = new Font { name = Path.GetFileNameWithoutExtension(path) };
            return font;
        }
    }

    /// <summary>
    /// Reads the plain text of a prefab or scene: one object a line, two spaces of indentation a
    /// level, `NAME active=false pos=x,y,z rot=z scale=x,y,z`, and under it `+Type field=value`
    /// lines for its components. References are paths from a root of the same text.
    /// </summary>
    public static class ObjectText
    {
        public static List<GameObject> Parse(string text)
        {
            List<GameObject> roots = new List<GameObject>();
            List<GameObject> stack = new List<GameObject>();
            List<Tuple<Component, string, string>> fields = new List<Tuple<Component, string, string>>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body[0] == '#') continue;
                int depth = (line.Length - body.Length) / 2;
                List<string> tokens = Tokens(body);
                if (body[0] == '+')
                {
                    GameObject owner = stack[depth - 1];
                    Type type = FindType(tokens[0].Substring(1));
                    Component c = owner.GetComponent(type) ?? owner.AddComponent(type);
                    foreach (string t in tokens.Skip(1))
                        fields.Add(Tuple.Create(c, t.Substring(0, t.IndexOf('=')), t.Substring(t.IndexOf('=') + 1)));
                    continue;
                }
                GameObject go = new GameObject(tokens[0], true);
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth == 0) roots.Add(go);
                else
                {
                    go.transform.parentT = stack[depth - 1].transform;
                    stack[depth - 1].transform.children.Add(go.transform);
                }
                stack.Add(go);
                foreach (string t in tokens.Skip(1))
                {
                    string[] kv = t.Split('=');
                    if (kv[0] == "active") go.active = bool.Parse(kv[1]);
                    else if (kv[0] == "pos") go.transform.localPosition = (Vector3)Convert(kv[1], typeof(Vector3), null, null);
                    else if (kv[0] == "rot") go.transform.localRotation = (Quaternion)Convert(kv[1], typeof(Quaternion), null, null);
                    else if (kv[0] == "scale") go.transform.localScale = (Vector3)Convert(kv[1], typeof(Vector3), null, null);
                }
            }
            foreach (var f in fields)
            {
                Type t = f.Item1.GetType();
                FieldInfo field = t.GetField(f.Item2);
                PropertyInfo prop = field == null ? t.GetProperty(f.Item2) : null;
                if (field == null && prop == null) throw new FormatException("No field " + t.Name + "." + f.Item2);
                object value = Convert(f.Item3, field != null ? field.FieldType : prop.PropertyType, roots, f.Item1.gameObject);
                if (field != null) field.SetValue(f.Item1, value); else prop.SetValue(f.Item1, value);
            }
            return roots;
        }

        static List<string> Tokens(string s)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                if (s[i] == ' ') { i++; continue; }
                int start = i;
                bool quoted = false;
                while (i < s.Length && (quoted || s[i] != ' '))
                {
                    if (s[i] == '"') quoted = !quoted;
                    i++;
                }
                tokens.Add(s.Substring(start, i - start).Replace("\"", ""));
            }
            return tokens;
        }

        static Type FindType(string name)
        {
            Type type = typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            if (type == null) throw new FormatException("No component type " + name);
            return type;
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static object Convert(string v, Type type, List<GameObject> roots, GameObject self)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] parts = v.Length == 0 ? new string[0] : v.Split('|');
                IList list = type.IsArray ? (IList)Array.CreateInstance(element, parts.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < parts.Length; i++)
                {
                    object item = Convert(parts[i], element, roots, self);
                    if (type.IsArray) list[i] = item; else list.Add(item);
                }
                return list;
            }
            string[] n = v.Split(',');
            if (type == typeof(string)) return v;
            if (type.IsEnum) return Enum.Parse(type, v);
            if (type == typeof(Vector2)) return new Vector2(F(n[0]), F(n[1]));
            if (type == typeof(Vector3)) return new Vector3(F(n[0]), F(n[1]), n.Length > 2 ? F(n[2]) : 0);
            if (type == typeof(Quaternion)) return Quaternion.Euler(0, 0, F(v));
            if (type == typeof(Color))
            {
                if (v[0] != '#') return new Color(F(n[0]), F(n[1]), F(n[2]), n.Length > 3 ? F(n[3]) : 1);
                int rgb = int.Parse(v.Substring(1), NumberStyles.HexNumber);
                return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f, 1);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = self;
                if (v != ".")
                {
                    string[] path = v.Split(new[] { '/' }, 2);
                    go = roots.First(r => r.name == path[0]);
                    if (path.Length > 1) go = go.transform.Find(path[1]).gameObject;
                }
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object asset = Resources.Load(v, type);
                if (asset == null)
                {
                    asset = (Object)Activator.CreateInstance(type);
                    asset.name = v.Split('/').Last();
                }
                return asset;
            }
            return System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Copies an object tree as Instantiate does: public field values are copied, and
    /// references into the tree point into the copy.</summary>
    static class ObjectCopier
    {
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Shell(original, null, map);
            // Only public instance fields declared between the component's type and Component are
            // copied, and delegate fields are skipped. Unity's Instantiate also copies private
            // fields marked SerializeField.
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                            if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                                f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            // Unity adds (Clone) to every copy's name. Here only copies of a loaded asset get it,
            // so a copied scene object keeps its name.
            copy.name = original.name + (original.asset ? "(Clone)" : "");
            Engine.roots.Add(copy);
            return copy;
        }

        static GameObject Shell(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name, true);
            go.active = original.active;
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in original.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = go;
                go.components.Add(cc);
                map[c] = cc;
                if (c is Behaviour) ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
            }
            foreach (Transform child in original.transform.children) Shell(child.gameObject, go.transform, map);
            go.asset = false;
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
            IList list = value as IList;
            if (list == null) return value;
            IList copy = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType());
            for (int i = 0; i < list.Count; i++)
                if (value is Array) copy[i] = Remap(list[i], map); else copy.Add(Remap(list[i], map));
            return copy;
        }
    }
}
