// A stand-in for the Unity engine's Resources: assets loaded by path (no extension) from plain XML files under
// Resources/, decided by the file's root element (see src/Resources/README.md):
//   <resources> (string tables) or any other root -> TextAsset with the file's bytes (non-XML files too);
//   <GameObject> -> a prefab asset outside the scene (the game Instantiates it);
//   <TextureAtlas><sprite name x y w h/>...</TextureAtlas> -> its Sprites, in file order;
//   <Font/>, <Material/> -> placeholders named after the file (or a name attribute); <AudioClip length=".."/>.
// Loaded assets are cached per file, so each Load of a path returns the same objects, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder the paths start from; null means "Resources" beside the program.</summary>
        public static string Root;
        static readonly Dictionary<string, Object[]> cache = new Dictionary<string, Object[]>();
        static string Dir { get { return Root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type) { return Assets(path).FirstOrDefault(type.IsInstanceOfType); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // A path naming a folder loads every asset in it, as Unity does.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Dir, path);
            IEnumerable<string> paths = Directory.Exists(dir)
                ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f)).Distinct()
                : new[] { path };
            return paths.SelectMany(Assets).OfType<T>().ToArray();
        }

        /// <summary>
        /// Nothing is freed here: the cache keeps every loaded asset, and the operation only
        /// reports done a frame later, whereas Unity unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return Player.UnloadUnused(); }

        static Object[] Assets(string path)
        {
            string file = FindFile(path);
            if (file == null) return new Object[0];
            if (!cache.TryGetValue(file, out Object[] assets)) cache[file] = assets = Read(file);
            return assets;
        }

        static string FindFile(string path)
        {
            // Backslashes are turned into slashes here, so such paths load, whereas Unity's paths
            // must use forward slashes.
            string full = Path.Combine(Dir, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (name.Length == 0 || !Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? 0 : 1).FirstOrDefault();
        }

        static Object[] Read(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] bytes = File.ReadAllBytes(file);
            // Any file that is not XML becomes a TextAsset here, whatever its extension; Unity
            // imports images, sounds and other media as their own asset types.
            if (!file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) return new Object[] { new TextAsset(name, bytes) };
            XElement root = XDocument.Load(file).Root;
            string own = (string)root.Attribute("name") ?? name;
            try
            {
                switch (root.Name.LocalName)
                {
                    case "GameObject": return new Object[] { PrefabReader.Read(root) };
                    case "TextureAtlas":
                        return root.Elements("sprite").Select(s => (Object)new Sprite((string)s.Attribute("name"),
                            new Rect(Num(s, "x"), Num(s, "y"), Num(s, "w"), Num(s, "h")))).ToArray();
                    case "Font": return new Object[] { new Font(own) };
                    case "Material": return new Object[] { new Material(own) };
                    case "AudioClip": return new Object[] { new AudioClip(own, Num(root, "length")) };
                    default: return new Object[] { new TextAsset(name, bytes) };
                }
            }
            catch (Exception e) { throw new FormatException("Resources: " + file + ": " + e.Message, e); }
        }

        static float Num(XElement e, string attr) { return float.Parse((string)e.Attribute(attr) ?? "0", CultureInfo.InvariantCulture); }

        // Reads a prefab tree: <GameObject name tag layer active> with <Transform .../>, <Component type=".."> and child
        // <GameObject>s. Objects and components are made first; member values are set once the whole tree exists, so
        // ref="Child/Path" can point anywhere in it.
        sealed class PrefabReader
        {
            static readonly string[] ValueAttrs = { "value", "ref", "sprite", "clip" };
            GameObject root;
            readonly List<KeyValuePair<Component, XElement>> members = new List<KeyValuePair<Component, XElement>>();
            readonly HashSet<Component> claimed = new HashSet<Component>();

            internal static GameObject Read(XElement e) { return Player.BuildAsset(() => new PrefabReader().Build(e)); }

            GameObject Build(XElement e)
            {
                root = Node(e, null);
                foreach (var m in members) Fill(m.Key, m.Value, new[] { "type" });
                return root;
            }

            GameObject Node(XElement e, Transform parent)
            {
                var go = new GameObject((string)e.Attribute("name") ?? "GameObject");
                if (parent != null) go.transform.SetParentLocal(parent);
                if (e.Attribute("tag") != null) go.tag = (string)e.Attribute("tag");
                string layer = (string)e.Attribute("layer");
                if (layer != null) go.layer = int.TryParse(layer, out int l) ? l : LayerMask.NameToLayer(layer);
                foreach (XElement t in e.Elements("Transform")) Place(go.transform, t);
                foreach (XElement c in e.Elements())
                    switch (c.Name.LocalName)
                    {
                        case "Transform": break;
                        case "Component": members.Add(new KeyValuePair<Component, XElement>(Add(go, (string)c.Attribute("type")), c)); break;
                        case "GameObject": Node(c, go.transform); break;
                        default: throw new FormatException("unknown element <" + c.Name + "> in " + go.name);
                    }
                if ((string)e.Attribute("active") == "false") go.SetActive(false);
                return go;
            }

            static void Place(Transform t, XElement e)
            {
                foreach (XAttribute a in e.Attributes())
                    switch (a.Name.LocalName)
                    {
                        case "position": t.position = (Vector3)Parse(typeof(Vector3), a.Value); break;
                        case "localPosition": t.localPosition = (Vector3)Parse(typeof(Vector3), a.Value); break;
                        case "rotation": t.localRotation = (Quaternion)Parse(typeof(Quaternion), a.Value); break;
                        case "scale": t.localScale = (Vector3)Parse(typeof(Vector3), a.Value); break;
                        default: throw new FormatException("unknown Transform attribute " + a.Name);
                    }
            }

            // A component named again after RequireComponent added it is that same component, not a second one.
            Component Add(GameObject go, string typeName)
            {
                Type type = FindType(typeName) ?? throw new FormatException("no component type " + typeName);
                Component c = go.components.FirstOrDefault(x => x.GetType() == type && !(x is Transform) && !claimed.Contains(x)) ?? go.AddComponent(type);
                claimed.Add(c);
                return c;
            }

            static Type FindType(string name)
            {
                Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
                if (game == null) try { game = Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
                foreach (Assembly asm in new[] { typeof(Object).Assembly, game })
                {
                    Type t = asm?.GetType(name) ?? asm?.GetType("UnityEngine." + name);
                    if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
                }
                return null;
            }

            // Sets members from attributes (but the reserved ones) and from <field name=".."> children.
            void Fill(object target, XElement e, string[] reserved)
            {
                foreach (XAttribute a in e.Attributes())
                    if (!reserved.Contains(a.Name.LocalName)) Set(target, a.Name.LocalName, null, a.Value);
                foreach (XElement c in e.Elements())
                    switch (c.Name.LocalName)
                    {
                        case "field": Set(target, (string)c.Attribute("name"), c, null); break;
                        case "controller": Set(target, "runtimeAnimatorController", null, Controller(c)); break;
                        default: throw new FormatException("unknown element <" + c.Name + "> in " + target.GetType().Name);
                    }
            }

            void Set(object target, string member, XElement node, object value)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(member, flags);
                    PropertyInfo p = f == null ? t.GetProperty(member, flags) : null;
                    if (f == null && (p == null || !p.CanWrite)) continue;
                    if (t.Assembly != typeof(Object).Assembly && (p != null || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                        throw new FormatException(target.GetType().Name + "." + member + " is not serialized (Instantiate would not copy it)");
                    Type type = f != null ? f.FieldType : p.PropertyType;
                    object v = value is string s ? Parse(type, s) : node != null ? Value(type, node) : value;
                    if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
                    return;
                }
                throw new FormatException(target.GetType().Name + " has no member " + member);
            }

            // A value node: ref="path", value/sprite/clip="text", <item>s for arrays and lists, or the members of a
            // nested [Serializable] class (attributes and <field>s).
            object Value(Type type, XElement node)
            {
                string reference = (string)node.Attribute("ref");
                if (reference != null) return Ref(type, reference);
                string text = ValueAttrs.Select(a => (string)node.Attribute(a)).FirstOrDefault(a => a != null);
                if (text != null) return Parse(type, text);
                Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (XElement item in node.Elements("item")) list.Add(Value(element, item));
                    if (!type.IsArray) return list;
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                if (type == typeof(string)) return "";
                if (type.IsPrimitive || type.IsEnum || typeof(Object).IsAssignableFrom(type)) throw new FormatException("no value for " + type.Name);
                object o = Activator.CreateInstance(type);
                Fill(o, node, node.Name.LocalName == "field" ? ValueAttrs.Concat(new[] { "name" }).ToArray() : ValueAttrs);
                return o;
            }

            // "." is the prefab's root, "A/B" a path of child names below it.
            object Ref(Type type, string path)
            {
                Transform t = root.transform;
                foreach (string part in path.Split('/').Where(p => p != "." && p.Length > 0))
                    t = t.Find(part) ?? throw new FormatException("ref " + path + ": no child " + part + " under " + t.name);
                if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
                if (type == typeof(Transform)) return t;
                return t.gameObject.GetComponent(type) ?? throw new FormatException("ref " + path + ": no " + type.Name);
            }

            static RuntimeAnimatorController Controller(XElement e)
            {
                var controller = new AnimatorController((string)e.Attribute("name") ?? "Controller");
                foreach (XElement s in e.Elements())
                {
                    int layer = (int?)s.Attribute("layer") ?? 0;
                    AnimatorStateDef state = s.Name.LocalName == "any" ? controller.AnyState(layer)
                        : controller.State((string)s.Attribute("name"), (float?)s.Attribute("length") ?? 1f, (bool?)s.Attribute("loop") ?? true, layer);
                    foreach (XElement t in s.Elements())
                    {
                        string target = (string)t.Attribute("target");
                        switch (t.Name.LocalName)
                        {
                            case "on": state.On((string)t.Attribute("trigger"), target); break;
                            case "onint": state.OnInt((string)t.Attribute("param"), (int)t.Attribute("value"), target, (string)t.Attribute("trigger")); break;
                            case "then": state.Then(target); break;
                            case "event": state.Event((string)t.Attribute("function"), (float?)t.Attribute("time") ?? 1f, (string)t.Attribute("argument")); break;
                            default: throw new FormatException("unknown element <" + t.Name + "> in state " + state.name);
                        }
                        if (t.Attribute("duration") != null) state.Duration((float)t.Attribute("duration"));
                    }
                }
                return controller;
            }

            // Plain values by the member's type.
            static object Parse(Type type, string text)
            {
                var inv = CultureInfo.InvariantCulture;
                if (type == typeof(string)) return text;
                if (type.IsEnum) return Enum.Parse(type, text, true);
                if (type == typeof(bool)) return bool.Parse(text);
                if (type.IsPrimitive) return Convert.ChangeType(text, type, inv);
                if (type == typeof(Sprite)) return SpriteValue(text);
                if (type == typeof(AudioClip) && text.Contains(":"))
                    return new AudioClip(text.Substring(0, text.LastIndexOf(':')), float.Parse(text.Substring(text.LastIndexOf(':') + 1), inv));
                if (typeof(Object).IsAssignableFrom(type)) return Load(text, type) ?? throw new FormatException("no " + type.Name + " at " + text);
                float[] n = text.Split(',').Select(x => float.Parse(x.Trim(), inv)).ToArray();
                float At(int i, float d) { return i < n.Length ? n[i] : d; }
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Quaternion)) return n.Length == 1 ? Quaternion.Euler(0, 0, n[0]) : Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Color)) return new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
                if (type == typeof(Rect)) return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                throw new FormatException("no value syntax for " + type.Name);
            }

            // "Sheet#3" by index, "Sheet:name" by name, "blank", "blank:NAME" or "blank:NAME:WxH" (default 100x100).
            static Sprite SpriteValue(string text)
            {
                string[] parts = text.Split(':');
                if (parts[0] == "blank")
                {
                    string[] size = (parts.Length > 2 ? parts[2] : "100x100").Split('x');
                    return Sprite.Blank(parts.Length > 1 ? parts[1] : "blank", float.Parse(size[0], CultureInfo.InvariantCulture), float.Parse(size[1], CultureInfo.InvariantCulture));
                }
                int hash = text.LastIndexOf('#');
                if (hash >= 0) return LoadAll<Sprite>(text.Substring(0, hash))[int.Parse(text.Substring(hash + 1))];
                if (parts.Length == 2) return LoadAll<Sprite>(parts[0]).FirstOrDefault(s => s.name == parts[1]) ?? throw new FormatException("no sprite " + text);
                return Load<Sprite>(text) ?? throw new FormatException("no sprite " + text);
            }
        }
    }
}
