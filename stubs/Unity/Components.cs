// Stand-in for UnityEngine's built-in components and assets: Camera, Canvas, Renderer/SpriteRenderer, Animator, AudioSource, ParticleSystem, Collider, Physics, Sprite, Texture2D, TextAsset, AudioClip, Material; also SortingGroup and SpriteSkin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    #region Assets
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite reports a fixed 64 by 64 rect at the origin; in Unity the rect comes from
        /// the sprite's region of its texture.
        /// </summary>
        public Rect rect = new Rect(0, 0, 64, 64);
    }
    /// <summary>A text file under Resources (.txt/.xml/.bytes/.json...).</summary>
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, and the field can be set; in Unity length is read-only
        /// and comes from the clip's audio data.
        /// </summary>
        public float length = 1f;
    }
    #endregion

    #region Rendering
    public class Renderer : Component
    {
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public SpriteMaskInteraction maskInteraction;
    }

    /// <summary>Orthographic camera looking along its forward: screen (0,0) bottom-left, (width,height) top-right.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float depth;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The enabled camera tagged MainCamera (or, lacking one, named so).</summary>
        public static Camera main
        {
            get
            {
                Camera byName = null;
                foreach (GameObject go in Engine.AllSceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (byName == null && go.name.StartsWith("MainCamera")) byName = c;
                }
                return byName;
            }
        }

        Vector2 HalfExtents => new Vector2(orthographicSize * aspect, orthographicSize);
        Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector2 h = HalfExtents;
            Vector3 local = new Vector3((p.x * 2 - 1) * h.x, (p.y * 2 - 1) * h.y, p.z);
            return transform.position + transform.rotation * local;
        }
        Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector2 h = HalfExtents;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / h.x + 1) / 2, (local.y / h.y + 1) / 2, local.z);
        }
        static Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        static Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 v = ScreenToViewportPoint(p);
            // The ray starts on the camera's own plane, at local z of 0; Unity's orthographic rays
            // start on the near clip plane.
            return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, 0)), transform.forward);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceCamera;
        public Camera worldCamera;
    }
    #endregion

    #region Animation, audio, particles
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Time;
        public float normalizedTime => m_Time;
        public bool IsName(string name) => name == m_Name || (m_Name != null && name.EndsWith("." + m_Name));
    }
    /// <summary>Records the state asked for; a played state runs one second of normalized time (no clips here).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, (string name, float start)> states = new Dictionary<int, (string, float)>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            // Every call restarts the state from the given time, or from 0 when none is given. In
            // Unity, a state played with no time that is already playing keeps its current time. A
            // layer of -1 also differs: here it means layer 0, while Unity searches all layers.
            states[l] = (stateName, Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime));
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            states.TryGetValue(layerIndex, out var s);
            return new AnimatorStateInfo { m_Name = s.name, m_Time = s.name == null ? 0 : (Time.time - s.start) * speed };
        }
        /// <summary>
        /// Parameters are only stored; unlike Unity, nothing reads them to drive transitions.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
    }

    public class AudioListener : Behaviour { }
    /// <summary>Plain play state; no sound device.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, dopplerLevel = 1f;
        public bool loop;
        float startedAt = float.NaN;
        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(startedAt) || clip == null) return false;
                return loop || Time.unscaledTime - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch));
            }
        }
        public void Play() { startedAt = Time.unscaledTime; }
        public void Stop() { startedAt = float.NaN; }
    }

    /// <summary>Nothing is emitted here: playing has nothing to show.</summary>
    public class ParticleSystem : Component
    {
        /// <summary>Whether the system emits (the old API; kept as plain state).</summary>
        public bool enableEmission { get; set; } = true;
        public void Play() { }
    }
    #endregion

    #region Physics
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        /// <summary>Slab test: distance along the ray to the box, or false.</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) { distance = 0; return false; } continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { distance = 0; return false; }
            }
            if (tmax < 0) { distance = 0; return false; }
            distance = Math.Max(0, tmin);
            return true;
        }
        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// A collider without its own bounds is a zero-size box at the object's position here, so
        /// rays hit it only through that exact point.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    /// <summary>A box of size, around center, in the object's space (scale applied, rotation ignored).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float distance;
        public Vector3 point;
        public Collider collider => m_Collider;
    }

    /// <summary>Rays against the bounds of enabled colliders on active objects, nearest first.</summary>
    public static class Physics
    {
        const int DefaultRaycastLayers = -5;
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled || !c.bounds.IntersectRay(ray, out float d) || d > maxDistance) continue;
                    hits.Add(new RaycastHit { m_Collider = c, distance = d, point = ray.GetPoint(d) });
                }
            }
            // Unity gives RaycastAll hits in no guaranteed order; here they are sorted by
            // distance, and Raycast relies on that to pick the nearest.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
    }
    #endregion
}

namespace UnityEngine.Rendering
{
    /// <summary>Sorts a group of renderers together.</summary>
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Sprites
{
    /// <summary>Sprite data helpers: the game imports the namespace and calls none of them.</summary>
    public static class DataUtility { }
}

namespace UnityEngine.U2D.Animation
{
    /// <summary>Skins a sprite to bones (no deformation here).</summary>
    public class SpriteSkin : MonoBehaviour { }
}
