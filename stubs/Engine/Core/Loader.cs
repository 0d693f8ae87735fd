// Stand-in for the Unity engine: Resources, the JSON view loader (prefabs and scenes), placeholders and Instantiate's serialization copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

#pragma warning disable SYSLIB0050
namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Paths are looked up only in a Resources directory beside the executable, where a JSON
        /// view becomes a prefab and other files become TextAssets, unlike Unity, which loads
        /// imported assets from every Resources folder in the project.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Loader.Load(path, typeof(T)) as T;
    }

    internal static class Loader
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> byName, compByName;

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Problem(string msg) { EngineLoop.Errors.Add("view: " + msg); Debug.LogWarning(msg); }

        internal static Type FindType(string name, bool component)
        {
            if (byName == null)
            {
                byName = new Dictionary<string, Type>(); compByName = new Dictionary<string, Type>();
                try { Assembly.Load("Game"); } catch (Exception) { }
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var an = asm.GetName().Name;
                    if (asm.IsDynamic || an.StartsWith("System") || an.StartsWith("Microsoft") || an.StartsWith("Newtonsoft") || an.StartsWith("xunit") || an == "netstandard" || an == "mscorlib") continue;
                    Type[] ts;
                    try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var t in ts)
                    {
                        byName.TryAdd(t.FullName.Replace('+', '.'), t); byName.TryAdd(t.Name, t);
                        if (typeof(Component).IsAssignableFrom(t)) { compByName.TryAdd(t.Name, t); compByName.TryAdd(t.FullName.Replace('+', '.'), t); }
                    }
                }
            }
            if (name == null) return null;
            return (component && compByName.TryGetValue(name, out var c)) ? c : byName.TryGetValue(name, out var r) ? r : null;
        }

        // ---------- Resources ----------
        internal static Object Load(string path, Type t)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            string json = Path.Combine(Root, path + ".json"), last = path.Split('/').Last();
            bool goLike = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Object);
            if (goLike && File.Exists(json))
            {
                if (!cache.TryGetValue("go:" + path, out var p))
                {
                    var j = JObject.Parse(File.ReadAllText(json));
                    p = BuildView(j, g => cache["go:" + path] = g);
                }
                var prefab = (GameObject)p;
                return t == typeof(GameObject) || t == typeof(Object) ? prefab : prefab.GetComponent(t);
            }
            if (goLike && t != typeof(Object)) return null;
            if (t == typeof(TextAsset) || t == typeof(Object))
            {
                if (cache.TryGetValue("txt:" + path, out var ta)) return ta;
                var dir = Path.GetDirectoryName(Path.Combine(Root, path));
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == last && !f.EndsWith(".meta"))
                    .OrderBy(f => f.EndsWith(".json") ? 1 : 0).FirstOrDefault() : null;
                if (file == null) return null;
                return cache["txt:" + path] = new TextAsset { _name = last, _bytes = File.ReadAllBytes(file) };
            }
            var key = t.FullName + ":" + path;
            if (cache.TryGetValue(key, out var a)) return a;
            var desc = File.Exists(json) ? JObject.Parse(File.ReadAllText(json)) : null;
            // Any other asset type gives a blank placeholder even when no file exists at the path,
            // so Resources.Load for a texture, sprite or audio clip never returns null here,
            // unlike Unity, which returns null for a missing asset.
            return cache[key] = Placeholder(t, last, desc, null);
        }

        // A blank asset with a name and, where given, sizes, length or pixels.
        internal static Object Placeholder(Type t, string name, JObject d, GameObject top)
        {
            if (t == typeof(Texture) || t == typeof(Object)) t = typeof(Texture2D);
            if (t.IsAbstract) { Problem("cannot make a placeholder of abstract type " + t.Name); return null; }
            int w = (int?)d?["width"] ?? 100, h = (int?)d?["height"] ?? 100;
            Texture2D Tex()
            {
                var tx = new Texture2D(w, h) { _name = name };
                if (d?["pixels"] is JArray px) tx.SetPixels(px.Select(p => (Color)Convert(p, typeof(Color), null)).ToArray());
                return tx;
            }
            Object o;
            if (t == typeof(Texture2D)) o = Tex();
            else if (t == typeof(Sprite)) o = Sprite.Create(Tex(), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            else o = (Object)New(t);
            o._name = (string)d?["name"] ?? name;
            if (o is AudioClip ac && d?["length"] != null) ac._length = (float)d["length"];
            if (o is Mesh m && d?["size"] is JArray) m.bounds = new Bounds(Vector3.zero, (Vector3)Convert(d["size"], typeof(Vector3), null));
            if (o is Texture tt && !(o is Texture2D)) { tt._w = w; tt._h = h; }
            if (d != null)
                foreach (var kv in d)
                    if (!new[] { "name", "width", "height", "length", "size", "pixels" }.Contains(kv.Key)) SetMember(o, kv.Key, kv.Value, top);
            return o;
        }

        // ---------- Views ----------
        // Builds a view as an asset hierarchy (no messages); fields are set once every object exists.
        internal static GameObject BuildView(JObject j, Action<GameObject> built)
        {
            Life.BuildingAsset++;
            try
            {
                var mine = new List<(Component, JObject, GameObject)>();
                var top = BuildObj(j, null, mine);
                built?.Invoke(top);
                foreach (var (c, f, _) in mine) foreach (var kv in f) SetMember(c, kv.Key, kv.Value, top);
                return top;
            }
            finally { Life.BuildingAsset--; }
        }

        static GameObject BuildObj(JObject j, Transform parent, List<(Component, JObject, GameObject)> fields)
        {
            var g = new GameObject((string)j["name"] ?? "GameObject", j["rect"] != null);
            if (parent != null) g.tf.SetParent(parent, false);
            if (j["tag"] != null) g.tag = (string)j["tag"];
            if (j["layer"] != null) g.layer = (int)j["layer"];
            if (j["active"] != null) g.activeSelf0 = (bool)j["active"];
            if (j["pos"] != null) g.tf.lp = (Vector3)Convert(j["pos"], typeof(Vector3), null);
            if (j["rot"] != null) g.tf.lr = (Quaternion)Convert(j["rot"], typeof(Quaternion), null);
            if (j["scale"] != null) g.tf.ls = (Vector3)Convert(j["scale"], typeof(Vector3), null);
            if (j["rect"] != null) ((RectTransform)g.tf).size = (Vector2)Convert(j["rect"], typeof(Vector2), null);
            if (j["components"] is JArray cs)
                foreach (JObject cj in cs)
                {
                    var tn = (string)cj["type"];
                    var t = FindType(tn, true);
                    if (t == null) { Problem("unknown component type " + tn + " on " + g.name); continue; }
                    if (t == typeof(RectTransform)) g.UseRect();
                    var c = typeof(Transform).IsAssignableFrom(t) ? g.tf : g.AddComponent(t);
                    if (cj["fields"] is JObject f) fields.Add((c, f, null));
                }
            if (j["children"] is JArray ch) foreach (JObject k in ch) BuildObj(k, g.tf, fields);
            return g;
        }

        internal static void LoadScene(string name, int handle)
        {
            var file = Path.Combine(Root, "Scenes", name + ".json");
            if (!File.Exists(file)) { Problem("no scene view " + file); return; }
            var top = BuildView(JObject.Parse(File.ReadAllText(file)), null);
            var roots = top.tf.kids.Select(k => k.gameObject).ToList();
            foreach (var r in roots) r.tf.SetParent(null, false);
            foreach (var c in top.comps) c.dead = true;
            top.dead = true;
            Life.GoLive(roots, handle);
        }

        static GameObject Path2(GameObject top, string path)
        {
            var p = path.TrimStart('#').Trim('/');
            var t = p.Length == 0 ? top?.tf : top?.tf.Find(p);
            if (t == null) Problem("no object at " + path + " under " + top?.name);
            return t?.gameObject;
        }

        static Object Ref(JToken v, Type t, GameObject top)
        {
            if (v is JObject jo) return Placeholder(t, (string)jo["name"] ?? "", jo, top);
            var s = (string)v;
            if (s.StartsWith("#"))
            {
                int colon = s.IndexOf(':');
                var g = Path2(top, colon < 0 ? s : s.Substring(0, colon));
                if (g == null) return null;
                Object r = colon >= 0 ? g.GetComponent(FindType(s.Substring(colon + 1), true) ?? typeof(void))
                    : t == typeof(GameObject) || t == typeof(Object) ? g : g.GetComponent(t);
                if (r == null || !t.IsInstanceOfType(r)) { Problem("no " + t.Name + " at " + s); return null; }
                return r;
            }
            if (s.StartsWith("@"))
            {
                var r = Load(s.Substring(1), t);
                if (r == null) Problem("no resource " + s + " as " + t.Name);
                return r;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) { Problem("plain name '" + s + "' for a " + t.Name + " field"); return null; }
            return Placeholder(t, s, null, top);
        }

        static FieldInfo FieldOf(Type t, string n) { for (; t != null; t = t.BaseType) { var f = t.GetField(n, All); if (f != null && !f.IsStatic) return f; } return null; }
        static PropertyInfo PropOf(Type t, string n) { for (; t != null; t = t.BaseType) { var p = t.GetProperties(All).FirstOrDefault(x => x.Name == n && x.GetIndexParameters().Length == 0); if (p != null) return p; } return null; }
        static MethodInfo Method1(Type t, string n) { for (; t != null; t = t.BaseType) { var m = t.GetMethods(All).FirstOrDefault(x => x.Name == n && x.GetParameters().Length == 1); if (m != null) return m; } return null; }

        internal static void SetMember(object target, string key, JToken v, GameObject top)
        {
            var t = target.GetType();
            var f = FieldOf(t, key);
            var p = f == null ? PropOf(t, key) : null;
            if (f == null && p == null) { Problem(t.Name + " has no field or property " + key); return; }
            try
            {
                var mt = f?.FieldType ?? p.PropertyType;
                var old = f != null ? f.GetValue(target) : p.CanRead && p.GetGetMethod(true) != null ? p.GetValue(target) : null;
                var val = Convert(v, mt, top, old);
                if (f != null) f.SetValue(target, val);
                else if (p.GetSetMethod(true) != null) p.SetValue(target, val);
                else if (!ReferenceEquals(old, val)) Problem(t.Name + "." + key + " is read-only");
            }
            catch (Exception e) { Problem("cannot set " + t.Name + "." + key + ": " + (e.InnerException ?? e).Message); }
        }

        static float F(JToken a, int i, float def) => a is JArray arr && arr.Count > i ? (float)arr[i] : def;
        static Color Hex(string s)
        {
            s = s.TrimStart('#');
            float B(int i) => i + 2 <= s.Length ? int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(B(0), B(2), B(4), B(6));
        }

        internal static object Convert(JToken v, Type t, GameObject top, object old = null)
        {
            if (v == null || v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t)) return Ref(v, t, top);
            if (t == typeof(string)) return v.Type == JTokenType.String ? (string)v : v.ToString(Newtonsoft.Json.Formatting.None);
            if (t == typeof(object)) return v is JValue jv ? jv.Value : v;
            if (t.IsEnum)
            {
                if (v.Type == JTokenType.Integer) return Enum.ToObject(t, (long)v);
                long bits = 0;
                foreach (var part in ((string)v).Split('|')) bits |= System.Convert.ToInt64(Enum.Parse(t, part.Trim(), true));
                return Enum.ToObject(t, bits);
            }
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(((JValue)v).Value, t, CultureInfo.InvariantCulture);
            var nt = Nullable.GetUnderlyingType(t);
            if (nt != null) return Convert(v, nt, top);
            if (t.IsArray)
            {
                var e = t.GetElementType(); var a = (JArray)v; var r = Array.CreateInstance(e, a.Count);
                for (int i = 0; i < a.Count; i++) r.SetValue(Convert(a[i], e, top), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var e = t.GetGenericArguments()[0]; var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (JArray)v) r.Add(Convert(x, e, top));
                return r;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(t) && v is JArray calls)
            {
                var ev = (UnityEventBase)(old ?? New(t));
                foreach (JObject call in calls)
                {
                    var g = Path2(top, (string)call["target"] ?? "#");
                    if (g == null) continue;
                    var cn = (string)call["component"];
                    Object target = cn == null || cn == "GameObject" ? g : g.GetComponent(FindType(cn, true) ?? typeof(void));
                    if (target == null) { Problem("no component " + cn + " on " + g.name + " for event"); continue; }
                    var method = (string)call["method"];
                    object arg = null;
                    if (call["arg"] != null)
                    {
                        var m = Method1(target.GetType(), method);
                        arg = m != null ? Convert(call["arg"], m.GetParameters()[0].ParameterType, top) : (call["arg"] as JValue)?.Value;
                    }
                    ev.AddPersistentListener(target, method, arg);
                }
                return ev;
            }
            if (t.Namespace == "UnityEngine")
                switch (t.Name)
                {
                    case "Vector2": case "Vector3": case "Vector4":
                        if (v is JArray)
                        {
                            object r = Activator.CreateInstance(t);
                            foreach (var (n, i) in new[] { ("x", 0), ("y", 1), ("z", 2), ("w", 3) }) t.GetField(n)?.SetValue(r, F(v, i, 0));
                            return r;
                        }
                        break;
                    case "Quaternion":
                        if (v is JArray qa) return qa.Count == 4 ? new Quaternion(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 1)) : Quaternion.Euler(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0));
                        break;
                    case "Color":
                        if (v.Type == JTokenType.String) return Hex((string)v);
                        if (v is JArray) return new Color(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 1));
                        break;
                    case "Color32":
                        if (v.Type == JTokenType.String) return (Color32)Hex((string)v);
                        if (v is JArray) return new Color32((byte)F(v, 0, 0), (byte)F(v, 1, 0), (byte)F(v, 2, 0), (byte)F(v, 3, 255));
                        break;
                    case "Rect":
                        if (v is JArray) return new Rect(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 0));
                        break;
                }
            if (v is JObject jo)
            {
                var r = old ?? New(t);
                if (t.IsValueType && old != null) r = Cloner.Box(old);
                foreach (var kv in jo) SetMember(r, kv.Key, kv.Value, top);
                return r;
            }
            if (v is JValue val && val.Value != null)
            {
                var op = t.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsPrimitive);
                if (op != null) return op.Invoke(null, new[] { System.Convert.ChangeType(val.Value, op.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
            }
            return v.ToObject(t);
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException)
            {
                var o = RuntimeHelpers.GetUninitializedObject(t);
                if (o is Object u) { u.id = Object.NextId(); u._name = ""; }
                return o;
            }
        }
    }

    // Instantiate: Unity-like serialization copy with references inside the copied hierarchy remapped.
    internal static class Cloner
    {
        static readonly Dictionary<(Type, bool), FieldInfo[]> fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static object Box(object v) => memberwise.Invoke(v, null);

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.dead) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var a = original.CloneAsset();
                a._name = original.name + "(Clone)";
                return a;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            Life.BuildingAsset++;
            try
            {
                copy = CloneTree(src, null, map);
                copy._name = src.name + "(Clone)";
                foreach (var kv in map.ToList())
                    if (kv.Key is Component c && !(c is Transform))
                        foreach (var f in Fields(c.GetType(), false)) f.SetValue(kv.Value, Copy(f.GetValue(c), map, 0));
                if (parent != null) copy.tf.SetParent(parent, worldStays);
                if (pos.HasValue) { copy.tf.position = pos.Value; copy.tf.rotation = rot.Value; }
            }
            finally { Life.BuildingAsset--; }
            if (parent == null || !parent.go.asset) Life.GoLive(new List<GameObject> { copy }, parent != null ? parent.go.scene : Life.ActiveSceneHandle);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.tf is RectTransform) { tag = src.tag, layer = src.layer };
            g.activeSelf0 = src.activeSelf0;
            g.tf.CopyFrom(src.tf);
            map[src] = g; map[src.tf] = g.tf;
            if (parent != null) { g.tf.parent0 = parent; parent.kids.Add(g.tf); }
            foreach (var c in src.comps.Skip(1))
                if (!c.dead) { var n = (Component)Loader.New(c.GetType()); g.Attach(n); map[c] = n; }
            foreach (var k in src.tf.kids) CloneTree(k.gameObject, g.tf, map);
            return g;
        }

        static bool Ser(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            bool Coll(Type e) => e.IsArray || e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray) { var e = t.GetElementType(); return t.GetArrayRank() == 1 && !Coll(e) && Ser(e); }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { var e = t.GetGenericArguments()[0]; return !Coll(e) && Ser(e); }
            if (t.IsInterface || t.IsAbstract && !typeof(UnityEventBase).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly) return true;
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        // Fields Unity would serialize; for the stand-in's own plain classes and structs, every field.
        static FieldInfo[] Fields(Type t, bool every)
        {
            if (fields.TryGetValue((t, every), out var r)) return r;
            var l = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (every || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Ser(f.FieldType)) l.Add(f);
            return fields[(t, every)] = l.ToArray();
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 10) return null;
            if (v is Array arr)
            {
                var r = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) r.SetValue(Copy(arr.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in list) r.Add(Copy(x, map, depth + 1));
                return r;
            }
            var fs = Fields(t, t.Assembly == typeof(Object).Assembly);
            if (t.IsValueType)
            {
                if (fs.All(f => f.FieldType.IsValueType && !typeof(Object).IsAssignableFrom(f.FieldType) && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType.Assembly == typeof(Object).Assembly))) return v;
                var b = Box(v);
                foreach (var f in fs) f.SetValue(b, Copy(f.GetValue(v), map, depth + 1));
                return b;
            }
            var n = Loader.New(t);
            foreach (var f in fs) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
            return n;
        }
    }
}
