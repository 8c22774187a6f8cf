// Stand-in for UnityEngine.Resources and the prefab/scene assets: text files, placeholder prefab files (*.prefab.txt), prefabs synthesized from a class, blank art.
//
// Prefab/scene placeholder format (also stubs/Unity/PREFABS.md). One item a line; nesting by indentation; '#' starts a comment line, ' # ' a trailing one.
//   NAME [inactive] [rect] [pos=x,y,z] [scale=x,y,z] [tag=T]   a node ("quoted name" for spaces)
//   NAME <= Prefab/Path [options]                              a node copied from another prefab
//   + TypeName                                       a component on the node above (full or simple name; reused if the node has one)
//       field = value                                a field/property of that component
//       field += @node/path Method [arg]             a persistent call on a UnityEvent field
//       tile X Y NAME  /  fill X1 Y1 X2 Y2 NAME       Tilemap cells (fill: inclusive rectangle)
// Values: null, true/false, numbers, bare text, enum names, vectors as x,y[,z], colours as #RRGGBB[AA],
//   @path (node/component in the same file; '@' alone = the prefab's root; in a scene the first part names a top node),
//   res:Path (a Resources asset), tile:NAME (a placeholder tile), [v1, v2, ...] for arrays and lists.
// A prefab file has one top node (its root); a scene file's top nodes become the scene's roots.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// A missing asset of an art type (anything but GameObject, components, interfaces,
        /// TextAsset and Object) comes back as a blank cached placeholder named after the path's
        /// last part, where Unity's Resources.Load&lt;T&gt; returns null.
        /// </summary>
        public static T Load<T>(string path) where T : Object => (T)PrefabLoader.Load(path, typeof(T), true);
        /// <summary>
        /// Only text files and prefabs are found here, giving null for any other asset at the path;
        /// Unity's untyped Load returns whatever asset is there.
        /// </summary>
        public static Object Load(string path) => PrefabLoader.Load(path, typeof(Object), false);
        /// <summary>
        /// Only text files and prefabs under the folder are listed, in ordinal order of their
        /// lower-cased paths; Unity's LoadAll also returns other assets such as textures and
        /// sprites.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => PrefabLoader.LoadAll(path, typeof(T)).Cast<T>().ToArray();
    }

    internal static class PrefabLoader
    {
        const string PrefabExt = ".prefab.txt";
        static readonly string[] TextExts = { ".txt", ".xml", ".bytes", ".json", ".csv", ".yaml", ".html", ".htm", ".fnt" };
        static Dictionary<string, string> index;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, List<Type>> typesByName;
        static int assemblyCount;

        /// <summary>Resources beside the running assembly (or Assets/Resources, where the build kept the source layout).</summary>
        static string Root
        {
            get
            {
                string r = Path.Combine(AppContext.BaseDirectory, "Resources");
                return Directory.Exists(r) ? r : Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
            }
        }
        static string Norm(string p) => p.Replace('\\', '/').Trim('/').ToLowerInvariant();

        /// <summary>Lower-case relative path (with its extension) to the file.</summary>
        static Dictionary<string, string> Index
        {
            get
            {
                if (index != null) return index;
                index = new Dictionary<string, string>();
                if (Directory.Exists(Root))
                    foreach (string f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                        index[Norm(Path.GetRelativePath(Root, f))] = f;
                return index;
            }
        }

        #region Types
        internal static Type FindType(string name, Type mustDerive = null)
        {
            Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
            if (typesByName == null || asms.Length != assemblyCount)
            {
                assemblyCount = asms.Length;
                typesByName = new Dictionary<string, List<Type>>();
                foreach (Assembly a in asms)
                {
                    string an = a.GetName().Name;
                    if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard") continue;
                    Type[] ts;
                    try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in ts)
                    {
                        foreach (string key in new[] { t.Name, t.FullName?.Replace('+', '.') })
                        {
                            if (key == null) continue;
                            if (!typesByName.TryGetValue(key, out var l)) typesByName[key] = l = new List<Type>();
                            if (!l.Contains(t)) l.Add(t);
                        }
                    }
                }
            }
            if (!typesByName.TryGetValue(name, out var found)) return null;
            var ok = found.Where(t => mustDerive == null || mustDerive.IsAssignableFrom(t)).ToList();
            return ok.FirstOrDefault(t => t.Assembly == typeof(Object).Assembly) ?? ok.FirstOrDefault();
        }

        static Type Concrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface) return t;
            FindType("Object");
            return typesByName.Values.SelectMany(l => l).Distinct()
                .Where(x => !x.IsAbstract && !x.IsGenericTypeDefinition && t.IsAssignableFrom(x) && (!typeof(Component).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(x)))
                .OrderBy(x => x.Assembly == typeof(Object).Assembly ? 0 : 1).ThenBy(x => x.FullName, StringComparer.Ordinal).FirstOrDefault();
        }
        #endregion

        #region Load
        internal static Object Load(string path, Type type, bool placeholderArt)
        {
            if (path == null) return null;
            string key = Norm(path);
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                GameObject go = LoadPrefab(key, type, Path.GetFileName(path.Replace('\\', '/').TrimEnd('/')));
                if (go == null) return null;
                return type == typeof(GameObject) ? go : go.GetComponent(type) as Object;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                TextAsset ta = LoadText(key);
                if (ta != null || type == typeof(TextAsset)) return ta;
                return LoadPrefab(key, null, Path.GetFileName(path.Replace('\\', '/').TrimEnd('/')));
            }
            return placeholderArt ? Placeholder(path, type) : null;
        }

        static TextAsset LoadText(string key)
        {
            if (cache.TryGetValue("text:" + key, out Object o)) return (TextAsset)o;
            foreach (string ext in TextExts)
                if (Index.TryGetValue(key + ext, out string file))
                {
                    var ta = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                    cache["text:" + key] = ta;
                    return ta;
                }
            return null;
        }

        /// <summary>A blank asset of that type named after the path's last part; tiles are one per name.</summary>
        static Object Placeholder(string path, Type type)
        {
            string key = Norm(path), name = Path.GetFileName(path.Replace('\\', '/').TrimEnd('/'));
            if (typeof(TileBase).IsAssignableFrom(type)) return TileBase.Named(name);
            string ck = "art:" + type.FullName + ":" + key;
            if (cache.TryGetValue(ck, out Object o)) return o;
            Type t = Concrete(type);
            if (t == null) return null;
            var a = (Object)Activator.CreateInstance(t, true);
            a.name = name;
            cache[ck] = a;
            return a;
        }

        static GameObject LoadPrefab(string key, Type wanted, string className)
        {
            if (cache.TryGetValue("prefab:" + key, out Object o)) return (GameObject)o;
            GameObject go = null;
            if (Index.TryGetValue(key + PrefabExt, out string file))
                go = Parse(File.ReadAllText(file), file, false).FirstOrDefault();
            else
            {
                // With no prefab file, a prefab is built from a MonoBehaviour class named like the
                // path's last part (or from the requested MonoBehaviour type), with child nodes
                // made for its empty serialized references; Unity returns null for a path with no
                // asset.
                Type t = FindType(className, typeof(MonoBehaviour));
                if (t == null && wanted != null && typeof(MonoBehaviour).IsAssignableFrom(wanted) && !wanted.IsAbstract) t = wanted;
                if (t == null) return null;
                go = Synthesize(t, className);
            }
            if (go != null) cache["prefab:" + key] = go;
            return go;
        }

        internal static Object[] LoadAll(string path, Type type)
        {
            string dir = Norm(path);
            string prefix = dir.Length == 0 ? "" : dir + "/";
            var result = new List<Object>();
            foreach (string rel in Index.Keys.Where(k => k.StartsWith(prefix)).OrderBy(k => k, StringComparer.Ordinal))
            {
                Object a = null;
                if (rel.EndsWith(PrefabExt))
                {
                    if (type == typeof(TextAsset)) continue;
                    a = Load(rel.Substring(0, rel.Length - PrefabExt.Length), type == typeof(Object) ? typeof(GameObject) : type, false);
                }
                else if (TextExts.Contains(Path.GetExtension(rel)) && (type == typeof(TextAsset) || type == typeof(Object)))
                    a = LoadText(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
                if (a != null && !result.Contains(a)) result.Add(a);
            }
            return result.ToArray();
        }
        #endregion

        #region Synthesized prefabs
        static GameObject Synthesize(Type type, string name)
        {
            var root = new GameObject(name, true, true);
            Component c = root.AddComponent(type);
            var holder = new GameObject("Root", true, true);
            Link(holder, root);
            FillFields(c, holder.transform, 0, new HashSet<Type> { type });
            return root;
        }

        static void Link(GameObject child, GameObject parent)
        {
            child.m_IsAsset = false;
            child.m_Transform.m_Parent = parent.m_Transform;
            parent.m_Transform.m_Children.Add(child.m_Transform);
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && (f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false));

        /// <summary>Each empty serialized reference field gets a child node of that type (art, arrays of art too, gets a blank placeholder).</summary>
        internal static void FillFields(Component c, Transform under, int depth, HashSet<Type> seen)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object cur = f.GetValue(c);
                    Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (et != null)
                    {
                        // Lists of child objects are filled at run time or by a prefab file: none is made up.
                        if (cur is ICollection col && col.Count > 0 || typeof(Component).IsAssignableFrom(et) || et == typeof(GameObject)) continue;
                        object one = Make(et, f.Name, under, depth, seen);
                        if (one == null) continue;
                        if (ft.IsArray) { Array a = Array.CreateInstance(et, 1); a.SetValue(one, 0); f.SetValue(c, a); }
                        else { var l = (IList)Activator.CreateInstance(ft); l.Add(one); f.SetValue(c, l); }
                    }
                    else if (cur == null || (cur is Object uo && uo == null))
                    {
                        object v = Make(ft, f.Name, under, depth, seen);
                        if (v != null) f.SetValue(c, v);
                    }
                }
        }

        static object Make(Type type, string name, Transform under, int depth, HashSet<Type> seen)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true, true);
                Link(go, under.gameObject);
                if (type == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
                Type ct = Concrete(type == typeof(Component) || type == typeof(Behaviour) ? typeof(Transform) : type);
                if (ct == null || typeof(Transform).IsAssignableFrom(ct)) return go.transform;
                Component comp = go.AddComponent(ct);
                if (comp is MonoBehaviour && depth < 3 && seen.Add(ct))
                {
                    FillFields(comp, go.transform, depth + 1, seen);
                    seen.Remove(ct);
                }
                return comp;
            }
            if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type) || typeof(TileBase).IsAssignableFrom(type))
                return Placeholder(name, type);
            return null;
        }
        #endregion

        #region Placeholder files
        sealed class Frame { public int indent; public GameObject node; public Component comp; }
        sealed class Ctx
        {
            public string file;
            public bool scene;
            public List<GameObject> tops = new List<GameObject>();
            public List<Action> deferred = new List<Action>();
            public GameObject Resolve(string path, int line)
            {
                path = path.Trim().TrimStart('@').Trim('/');
                GameObject go = null;
                if (scene)
                {
                    string[] p = path.Split(new[] { '/' }, 2);
                    GameObject top = tops.FirstOrDefault(t => t.name == p[0]);
                    go = top == null ? null : p.Length == 1 ? top : top.transform.Find(p[1])?.gameObject;
                }
                else if (tops.Count > 0) go = path.Length == 0 ? tops[0] : tops[0].transform.Find(path)?.gameObject;
                if (go == null) Warn(line, "no node at @" + path);
                return go;
            }
            public void Warn(int line, string msg) => Debug.LogWarning(Path.GetFileName(file) + ":" + line + ": " + msg);
        }

        internal static void BuildScene(string name)
        {
            if (!Index.TryGetValue(Norm("Scenes/" + name) + PrefabExt, out string file)) return;
            foreach (GameObject top in Parse(File.ReadAllText(file), file, true))
            {
                bool active = top.m_ActiveSelf;
                top.m_ActiveSelf = false;
                top.m_IsAsset = false;
                Engine.roots.Add(top);
                top.SetActive(active);
            }
        }

        static List<GameObject> Parse(string text, string file, bool scene)
        {
            var ctx = new Ctx { file = file, scene = scene };
            var stack = new Stack<Frame>();
            string[] lines = text.Replace("\r", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i], body = raw.Trim();
                int ln = i + 1;
                int hash = body.IndexOf(" # ", StringComparison.Ordinal);
                if (hash >= 0) body = body.Substring(0, hash).TrimEnd();
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int indent = 0;
                foreach (char ch in raw) { if (ch == ' ') indent++; else break; }
                while (stack.Count > 0 && stack.Peek().indent >= indent) stack.Pop();
                Frame up = stack.Count > 0 ? stack.Peek() : null;
                try
                {
                    if (up != null && up.node == null) { stack.Push(new Frame { indent = indent }); continue; }
                    if (body.StartsWith("+ "))
                    {
                        if (up == null || up.comp != null) throw new FormatException("component outside a node");
                        string tn = body.Substring(2).Trim();
                        Type ct = FindType(tn, typeof(Component));
                        if (ct == null) { stack.Push(new Frame { indent = indent }); throw new FormatException("unknown component type " + tn); }
                        Component comp = typeof(Transform).IsAssignableFrom(ct) ? up.node.AddComponent(ct)
                            : up.node.m_Components.FirstOrDefault(x => x.GetType() == ct) ?? up.node.AddComponent(ct);
                        stack.Push(new Frame { indent = indent, node = up.node, comp = comp });
                    }
                    else if (up != null && up.comp != null) ComponentLine(ctx, up.comp, body, ln);
                    else
                    {
                        GameObject go = NodeLine(ctx, body, up?.node);
                        stack.Push(new Frame { indent = indent, node = go });
                    }
                }
                catch (Exception e) { ctx.Warn(ln, e.Message); }
            }
            foreach (Action a in ctx.deferred) a();
            return ctx.tops;
        }

        static GameObject NodeLine(Ctx ctx, string body, GameObject parent)
        {
            List<string> tok = Tokens(body);
            string name = tok[0];
            GameObject go;
            int k = 1;
            if (tok.Count > 2 && tok[1] == "<=")
            {
                GameObject src = LoadPrefab(Norm(tok[2]), null, Path.GetFileName(tok[2])) ?? throw new FormatException("no prefab " + tok[2]);
                go = Cloner.CloneAsset(src);
                go.name = name;
                k = 3;
            }
            else go = new GameObject(name, true, tok.Contains("rect"));
            if (parent != null) Link(go, parent);
            else ctx.tops.Add(go);
            for (; k < tok.Count; k++)
            {
                string t = tok[k];
                int eq = t.IndexOf('=');
                string opt = eq < 0 ? t : t.Substring(0, eq), val = eq < 0 ? "" : t.Substring(eq + 1);
                switch (opt)
                {
                    case "inactive": go.m_ActiveSelf = false; break;
                    case "rect": if (!(go.m_Transform is RectTransform)) Engine.MakeRect(go); break;
                    case "pos": go.m_Transform.m_LocalPosition = (Vector3)ParseValue(ctx, val, typeof(Vector3), 0); break;
                    case "scale": go.m_Transform.m_LocalScale = (Vector3)ParseValue(ctx, val, typeof(Vector3), 0); break;
                    case "tag": go.tag = val; break;
                    default: throw new FormatException("unknown node option " + t);
                }
            }
            return go;
        }

        /// <summary>Words split on blanks, "quoted text" kept whole.</summary>
        static List<string> Tokens(string s)
        {
            var list = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                if (char.IsWhiteSpace(s[i])) { i++; continue; }
                if (s[i] == '"')
                {
                    int e = s.IndexOf('"', i + 1);
                    if (e < 0) e = s.Length;
                    list.Add(s.Substring(i + 1, e - i - 1));
                    i = e + 1;
                    continue;
                }
                int j = i;
                while (j < s.Length && !char.IsWhiteSpace(s[j])) j++;
                list.Add(s.Substring(i, j - i));
                i = j;
            }
            return list;
        }

        static void ComponentLine(Ctx ctx, Component comp, string body, int ln)
        {
            List<string> tok = Tokens(body);
            if (comp is Tilemap tm && (tok[0] == "tile" || tok[0] == "fill"))
            {
                int n = tok[0] == "tile" ? 2 : 4;
                if (tok.Count != n + 2) throw new FormatException("expected " + tok[0] + (n == 2 ? " X Y NAME" : " X1 Y1 X2 Y2 NAME"));
                int[] v = tok.Skip(1).Take(n).Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                TileBase tile = TileBase.Named(tok[n + 1]);
                if (n == 2) tm.SetTile(new Vector3Int(v[0], v[1], 0), tile);
                else
                    for (int x = Math.Min(v[0], v[2]); x <= Math.Max(v[0], v[2]); x++)
                        for (int y = Math.Min(v[1], v[3]); y <= Math.Max(v[1], v[3]); y++) tm.SetTile(new Vector3Int(x, y, 0), tile);
                return;
            }
            int pe = body.IndexOf("+=", StringComparison.Ordinal), eq = body.IndexOf('=');
            if (pe >= 0 && pe < eq + 1)
            {
                string member = body.Substring(0, pe).Trim();
                List<string> call = Tokens(body.Substring(pe + 2));
                if (call.Count < 2) throw new FormatException("expected field += @path Method [arg]");
                ctx.deferred.Add(() => Guard(ctx, ln, () => AddCall(ctx, comp, member, call, ln)));
                return;
            }
            if (eq <= 0) throw new FormatException("expected field = value");
            string field = body.Substring(0, eq).Trim(), value = body.Substring(eq + 1).Trim();
            ctx.deferred.Add(() => Guard(ctx, ln, () => { MemberInfo m = Member(comp.GetType(), field); Set(m, comp, ParseValue(ctx, value, MemberType(m), ln)); }));
        }

        static void Guard(Ctx ctx, int ln, Action a)
        {
            try { a(); }
            catch (Exception e) { ctx.Warn(ln, (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message); }
        }

        static MemberInfo Member(Type t, string name)
        {
            for (Type b = t; b != null; b = b.BaseType)
            {
                const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = b.GetField(name, F);
                if (f != null) return f;
                PropertyInfo p = b.GetProperty(name, F);
                if (p != null && p.CanWrite) return p;
            }
            throw new FormatException(t.Name + " has no field " + name);
        }
        static Type MemberType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
        static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
        static void Set(MemberInfo m, object o, object v) { if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v); }

        static void AddCall(Ctx ctx, Component comp, string member, List<string> call, int ln)
        {
            MemberInfo m = Member(comp.GetType(), member);
            object ev = Get(m, comp);
            if (ev == null) { ev = Activator.CreateInstance(MemberType(m), true); Set(m, comp, ev); }
            GameObject node = ctx.Resolve(call[0], ln);
            if (node == null) return;
            string method = call[1];
            Object obj = null;
            int dot = method.LastIndexOf('.');
            if (dot > 0)
            {
                string tn = method.Substring(0, dot);
                method = method.Substring(dot + 1);
                obj = node.m_Components.FirstOrDefault(c => c.GetType().Name == tn);
            }
            else obj = node.m_Components.FirstOrDefault(c => !(c is Transform) && c.GetType().GetMethods().Any(x => x.Name == method));
            if (obj == null) throw new FormatException("no component with " + call[1] + " at " + call[0]);
            MethodInfo add = ev.GetType().GetMethod("AddPersistentListener") ?? throw new FormatException(ev.GetType().Name + " takes no persistent calls");
            object arg = call.Count > 2 ? string.Join(" ", call.Skip(2)) : null;
            if (arg is string a && a.StartsWith("@")) // an Object argument (the inspector's Object mode): that node's component of the parameter's type
            {
                Type pt = obj.GetType().GetMethods().First(x => x.Name == method && x.GetParameters().Length == 1).GetParameters()[0].ParameterType;
                arg = ctx.Resolve(a, ln)?.GetComponent(pt);
            }
            add.Invoke(ev, new object[] { obj, method, arg });
        }

        /// <summary>Splits on commas.</summary>
        static List<string> SplitList(string s) => s.Trim().Length == 0 ? new List<string>() : s.Split(',').Select(x => x.Trim()).ToList();

        static float[] Numbers(string s) =>
            s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();

        static object ParseValue(Ctx ctx, string raw, Type type, int ln)
        {
            raw = raw.Trim();
            if (raw == "null") return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type et = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (et != null)
            {
                string inner = raw.StartsWith("[") && raw.EndsWith("]") ? raw.Substring(1, raw.Length - 2) : raw;
                List<object> items = SplitList(inner).Select(x => ParseValue(ctx, x, et, ln)).ToList();
                if (type.IsArray) { Array a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(type);
                foreach (object x in items) l.Add(x);
                return l;
            }
            if (raw.StartsWith("@"))
            {
                GameObject go = ctx.Resolve(raw, ln);
                if (go == null || type == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
                Component c = go.GetComponent(type);
                if (c == null) ctx.Warn(ln, raw + " has no " + type.Name);
                return c;
            }
            if (raw.StartsWith("res:")) return Load(raw.Substring(4), type, true);
            if (raw.StartsWith("tile:")) return TileBase.Named(raw.Substring(5));
            if (type == typeof(string)) return raw;
            if (type == typeof(bool)) return raw.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsEnum) return Enum.Parse(type, raw, true);
            if (type.IsPrimitive) return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
            if (type == typeof(Color) && raw.StartsWith("#"))
            {
                string h = raw.Substring(1);
                Func<int, float> b = i => i + 2 <= h.Length ? Convert.ToInt32(h.Substring(i, 2), 16) / 255f : 1f;
                return new Color(b(0), b(2), b(4), b(6));
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] n = Numbers(raw);
                float g(int i) => i < n.Length ? n[i] : 0;
                if (type == typeof(Vector2)) return new Vector2(g(0), g(1));
                return new Vector3(g(0), g(1), g(2));
            }
            throw new FormatException("can't read '" + raw + "' as " + type.Name);
        }
        #endregion
    }
}
