// Stand-in for Unity's Instantiate: copies a hierarchy and its components' field values, remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Unset = new object();
        static readonly HashSet<Type> engineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
        internal static readonly Type EventBase = typeof(Object).Assembly.GetType("UnityEngine.Events.UnityEventBase");
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)CloneMemberwise(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            CopyFields(map);
            root.name = src.name + "(Clone)";
            bool active = root.m_ActiveSelf;
            root.m_ActiveSelf = false;
            root.m_IsAsset = false;
            if (parent != null)
            {
                root.m_Transform.m_Parent = parent;
                parent.m_Children.Add(root.m_Transform);
            }
            else Engine.roots.Add(root);
            root.SetActive(active);
            return map[original];
        }

        static object CloneMemberwise(Object o)
        {
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
            copy.m_Destroyed = false;
            copy.m_DestroyQueued = false;
            copy.NewId();
            return copy;
        }

        /// <summary>A detached copy that stays an asset (no lifecycle) until placed.</summary>
        internal static GameObject CloneAsset(GameObject src)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            CopyFields(map);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true, src.m_Transform is RectTransform)
            {
                m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag
            };
            Transform st = src.m_Transform, dt = dst.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta;
            }
            map[src] = dst; map[st] = dt;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                if (n is Behaviour nb) nb.m_Enabled = ((Behaviour)c).m_Enabled;
                if (n is MonoBehaviour mb) Engine.Register(mb);
                map[c] = n;
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_IsAsset = false;
                cc.m_Transform.m_Parent = dt;
                dt.m_Children.Add(cc.m_Transform);
            }
            return dst;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (engineTypes.Contains(t)) continue;
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)));
            }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(Dictionary<Object, Object> map)
        {
            Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out Object n) ? n : o;
            foreach (var kv in map.ToArray())
            {
                if (!(kv.Key is Component src) || src is Transform) continue;
                var dst = (Component)kv.Value;
                // Every instance field declared below the engine base types is copied, private and
                // unserialized ones included, delegates excepted; Unity's Instantiate copies only
                // serialized fields and leaves the rest at the values the new object's constructor
                // gives them.
                foreach (FieldInfo f in Fields(src.GetType()))
                {
                    object v = CopyValue(f.GetValue(src), remap, 0);
                    if (v != Unset) f.SetValue(dst, v);
                }
                if (src is Tilemap tm) ((Tilemap)dst).CopyFrom(tm);
            }
        }

        static object CopyValue(object v, Func<Object, Object> remap, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Object o) return remap(o);
            if (EventBase != null && EventBase.IsInstanceOfType(v))
            {
                MethodInfo m = EventBase.GetMethod("CloneFor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                return m != null ? m.Invoke(v, new object[] { remap }) : Unset;
            }
            // Values nested more than eight levels deep, and reference types that none of the
            // branches below handle, keep whatever the copy's constructor gave them.
            if (depth > 8) return Unset;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), remap, depth + 1); n.SetValue(e == Unset ? a.GetValue(i) : e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) { object e = CopyValue(x, remap, depth + 1); n.Add(e == Unset ? x : e); }
                return n;
            }
            if (t.IsSerializable && !(v is Delegate) && t.Namespace?.StartsWith("System") != true)
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object fv = f.GetValue(v), c = CopyValue(fv, remap, depth + 1);
                        f.SetValue(n, c == Unset ? fv : c);
                    }
                return n;
            }
            return Unset;
        }
    }
}
