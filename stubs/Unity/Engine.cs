// Stand-in for Unity's player loop: lifecycle messages, frames, Invoke, deferred Destroy; UnityStandIn is the host's handle on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host drives: frames, input state and quitting.</summary>
    public static class UnityStandIn
    {
        /// <summary>Game seconds one frame lasts (before timeScale).</summary>
        public static float FrameStep = 1f / 30f;
        public static bool QuitRequested;
        public static void Frame() => Engine.Frame();
        public static IReadOnlyList<GameObject> Roots => Engine.roots.Where(g => !g.m_Destroyed).ToList();
        public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);
        public static void SetMouseButton(int button, bool held) => Input.SetButton(button, held);
        public static void SetMousePosition(Vector3 screenPosition) => Input.mousePosition = screenPosition;
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        /// <summary>Fills a component's empty serialized fields as a synthesized prefab does (child nodes; blank art).</summary>
        public static void FillPlaceholders(Component c) => PrefabLoader.FillFields(c, c.transform, 0, new HashSet<Type> { c.GetType() });
        /// <summary>Finds a type by full or simple name across the loaded assemblies.</summary>
        public static Type FindType(string name) => PrefabLoader.FindType(name);
        /// <summary>Calls a method by name on a component (public or not, 0 or 1 argument, converted from text/number).</summary>
        public static bool CallMethod(Object target, string method, object argument, out object result)
        {
            result = Engine.CallMethod(target, method, argument, out bool found);
            return found;
        }
    }

    internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float due; }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        #region Hierarchy walks
        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.m_Transform.m_Children.ToArray())
                foreach (GameObject g in Walk(c.m_GameObject)) yield return g;
        }
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject r in roots.ToArray())
                if (!r.m_Destroyed)
                    foreach (GameObject g in Walk(r)) yield return g;
        }
        #endregion

        #region Lifecycle
        internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.m_GameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.m_OnEnabled) return;
            mb.m_OnEnabled = false;
            Send(mb, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was) return;
            foreach (GameObject g in Walk(go).ToArray())
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now && g.activeInHierarchy) Wake(mb);
                    else if (!now) Sleep(mb);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Wake(mb);
            else Sleep(mb);
        }

        internal static void MakeRect(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go, m_Parent = old.m_Parent, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }
        #endregion

        #region Messages
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        static object Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            return Invoke(m, mb, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, value == null ? 1 : 0);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(value, m.GetParameters()[0].ParameterType) };
            Invoke(m, mb, args);
            return true;
        }

        /// <summary>Calls the method by name, the argument converted to its parameter type; found tells if there was one.</summary>
        internal static object CallMethod(object target, string name, object value, out bool found)
        {
            Type t = target.GetType();
            MethodInfo m = value == null ? FindMethod(t, name, 0) ?? FindMethod(t, name, 1) : FindMethod(t, name, 1) ?? FindMethod(t, name, 0);
            found = m != null;
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
            return Invoke(m, target, args);
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            string s = value.ToString();
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(string)) return s;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.time + Math.Max(0, time) });
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.m_DestroyQueued && t <= 0) return;
            if (t <= 0) obj.m_DestroyQueued = true;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) { go.m_ActiveSelf = false; ActivationChanged(go, true); go.m_ActiveSelf = true; }
                foreach (GameObject g in Walk(go).ToArray())
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                Transform p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
                else roots.Remove(go);
                foreach (GameObject g in Walk(go).ToArray())
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) Forget(c);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
                c.m_GameObject?.m_Components.Remove(c);
                Forget(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
        }
        #endregion

        #region Frame
        static bool inFrame;
        internal static void Frame()
        {
            if (inFrame) return;
            inFrame = true;
            try { RunFrame(); }
            finally { inFrame = false; }
        }

        static void ForEachLive(Action<MonoBehaviour> a)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.m_OnEnabled && !mb.m_Destroyed) a(mb);
        }

        static void RunStarts()
        {
            ForEachLive(mb =>
            {
                if (mb.m_Started) return;
                mb.m_Started = true;
                Send(mb, "Start");
            });
        }

        static void RunFrame()
        {
            SceneManager.ProcessPending(); // asked for between frames (a host command): Unity loads it before the next frame's FixedUpdate
            Time.Advance(UnityStandIn.FrameStep);
            Input.BeginFrame();
            RunStarts();
            // SendMouseEvents: a left press sends OnMouseDown to the scripts on the nearest collider under the mouse
            if (Input.GetMouseButtonDown(0) && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            // FixedUpdate runs once per frame here whenever time is not paused; Unity runs it zero
            // or more times per frame on its own fixed timestep.
            if (Time.timeScale > 0) ForEachLive(mb => { if (mb.m_Started) Send(mb, "FixedUpdate"); });
            RunStarts();
            ForEachLive(mb => { if (mb.m_Started) Send(mb, "Update"); });

            foreach (InvokeEntry inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.due) continue;
                invokes.Remove(inv);
                // The method is looked up with no parameters first, then with one, which receives
                // its type's default value; Unity's Invoke calls only parameterless methods.
                if (!inv.owner.m_Destroyed) CallMethod(inv.owner, inv.method, null, out _);
            }

            ForEachLive(mb => { if (mb.m_Started) Send(mb, "LateUpdate"); });
            Event.current = Input.GuiEvent();
            ForEachLive(mb => { if (mb.m_Started) Send(mb, "OnGUI"); });

            foreach (var d in destroyQueue.ToArray())
            {
                if (d.due > Time.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            SceneManager.ProcessPending();
            Input.EndFrame();
        }
        #endregion
    }
}
