// The host: Unity's part at start (the boot scene), the frame loop, and the typed commands a player gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Valvara.Host
{
    /// <summary>
    /// Reads one command a line and answers with zero or more lines, then "ok" or one "error: ..." line.
    /// show | click PATH [Method [arg]] | set PATH VALUE | key NAME | tap X Y | drag X1 Y1 X2 Y2 [right] | wheel N | wait SECONDS | quit
    /// </summary>
    public class Host
    {
        /// <summary>Frames run after a command that acts on the game.</summary>
        public const int FramesAfterCommand = 3;

        readonly TextWriter output;

        Host(TextWriter output) { this.output = output; }

        /// <summary>Builds the boot scene, then answers commands until quit, Application.Quit or the end of input. Returns the exit code.</summary>
        public static int Run(TextReader input, TextWriter output)
        {
            var host = new Host(output);
            host.Boot();
            string line;
            while (!UnityStandIn.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (host.Command(line)) break;
            }
            output.Flush();
            return 0;
        }

        #region Boot
        void Boot()
        {
            // The pointer rests mid-screen, where edge scrolling leaves the camera alone.
            UnityStandIn.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            var uiCamera = new GameObject("UICamera");
            Camera cam = uiCamera.AddComponent<Camera>();
            cam.depth = 10;
            var canvasGo = new GameObject("Canvas", typeof(RectTransform));
            canvasGo.transform.SetParent(uiCamera.transform, false);
            ((RectTransform)canvasGo.transform).sizeDelta = new Vector2(1920, 1080);
            Canvas canvas = canvasGo.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = cam;
            canvasGo.AddComponent<GraphicRaycaster>();
            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            // Kept across scenes: the game's scenes hold no EventSystem of their own here.
            UnityEngine.Object.DontDestroyOnLoad(eventSystem);

            Type type = GameBehaviourType();
            if (type == null) Debug.LogError("host: Valvara.Manager.GameBehaviour not found");
            else
            {
                var game = new GameObject("GameBehaviour");
                game.SetActive(false);
                Component c = game.AddComponent(type);
                UnityStandIn.FillPlaceholders(c);
                // Update sets cursors[0] over the UI and cursors[1] elsewhere.
                FieldInfo cursors = type.GetField("cursors");
                if (cursors != null && cursors.FieldType == typeof(Texture2D[]))
                    cursors.SetValue(c, new[] { new Texture2D { name = "cursor_ui" }, new Texture2D { name = "cursor_game" } });
                game.SetActive(true);
            }
            RunFrames(FramesAfterCommand);
        }

        static Type GameBehaviourType()
        {
            try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
            return UnityStandIn.FindType("Valvara.Manager.GameBehaviour");
        }
        #endregion

        static void RunFrames(int n)
        {
            for (int i = 0; i < n && !UnityStandIn.QuitRequested; i++) UnityStandIn.Frame();
        }

        void Ok() => output.WriteLine("ok");
        void Error(string message) => output.WriteLine("error: " + message);

        /// <summary>Runs one command; true when the host should end.</summary>
        bool Command(string line)
        {
            List<string> a = Split(line);
            string cmd = a[0].ToLowerInvariant();
            try
            {
                switch (cmd)
                {
                    case "show": Show(); Ok(); return false;
                    case "quit": case "exit": Ok(); return true;
                    case "click": return Click(a);
                    case "set": return Set(a);
                    case "key": return Key(a);
                    case "tap": return Tap(a);
                    case "drag": return Drag(a);
                    case "wheel": return Wheel(a);
                    case "wait": return Wait(a);
                    default: Error("unknown command " + a[0]); return false;
                }
            }
            catch (Exception e)
            {
                Error((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
                return false;
            }
        }

        /// <summary>Words split on blanks, "quoted text" kept whole.</summary>
        static List<string> Split(string s)
        {
            var list = new List<string>();
            var cur = new StringBuilder();
            bool q = false, any = false;
            foreach (char ch in s)
            {
                if (ch == '"') { q = !q; any = true; continue; }
                if (!q && char.IsWhiteSpace(ch)) { if (any) list.Add(cur.ToString()); cur.Clear(); any = false; continue; }
                cur.Append(ch); any = true;
            }
            if (any) list.Add(cur.ToString());
            return list;
        }

        static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

        #region Paths
        static Transform Canvas => GameObject.Find("UICamera")?.transform.Find("Canvas");

        /// <summary>PATH under the Canvas, or from a scene root when it starts with '/'; Name[i] is the i-th sibling of that name; "(Clone)" may be left out.</summary>
        static GameObject Resolve(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Trim('/').Split('/');
            IEnumerable<Transform> level;
            if (path.StartsWith("/")) level = UnityStandIn.Roots.Select(g => g.transform);
            else
            {
                Transform canvas = Canvas;
                if (canvas == null) return null;
                level = canvas.Cast<Transform>();
            }
            Transform cur = null;
            foreach (string part in parts)
            {
                string name = part;
                int index = -1, lb = part.LastIndexOf('[');
                if (lb > 0 && part.EndsWith("]") && int.TryParse(part.Substring(lb + 1, part.Length - lb - 2), out int i)) { name = part.Substring(0, lb); index = i; }
                List<Transform> same = level.Where(t => t.name == name).ToList();
                if (same.Count == 0) same = level.Where(t => t.name == name + "(Clone)").ToList();
                cur = index >= 0 ? (index < same.Count ? same[index] : null) : same.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? same.FirstOrDefault();
                if (cur == null) return null;
                level = cur.Cast<Transform>();
            }
            return cur?.gameObject;
        }

        static string Segment(Transform t)
        {
            IEnumerable<Transform> siblings = t.parent != null ? t.parent.Cast<Transform>() : UnityStandIn.Roots.Select(g => g.transform);
            List<Transform> same = siblings.Where(s => s.name == t.name).ToList();
            return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
        }
        #endregion

        #region show
        void Show()
        {
            Transform canvas = Canvas;
            if (canvas != null)
                foreach (Transform child in canvas)
                    ShowTree(child, Segment(child));
            foreach (string l in GameMap.Lines()) output.WriteLine("map " + l);
        }

        void ShowTree(Transform t, string path)
        {
            if (!t.gameObject.activeSelf) return;
            output.WriteLine(Describe(t.gameObject, path));
            foreach (Transform c in t) ShowTree(c, path + "/" + Segment(c));
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";

        static string Describe(GameObject go, string path)
        {
            var sb = new StringBuilder(path);
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case TMP_Text t when t.enabled: sb.Append(" text=").Append(Quote(t.text)); break;
                    case Button b: sb.Append(b.interactable ? " button" : " button(disabled)"); break;
                    case Toggle tg: sb.Append(" toggle=").Append(tg.isOn ? "on" : "off").Append(tg.interactable ? "" : "(disabled)"); break;
                    case Slider s: sb.Append(" slider=").Append(s.value.ToString(CultureInfo.InvariantCulture)); break;
                    case TMP_Dropdown d:
                        sb.Append(" dropdown=").Append(d.value);
                        if (d.value >= 0 && d.value < d.options.Count) sb.Append(':').Append(Quote(d.options[d.value].text));
                        break;
                    case TMP_InputField f: sb.Append(" input=").Append(Quote(f.text)); break;
                    case Image img when img.enabled && img.sprite != null: sb.Append(" sprite=").Append(img.sprite.name); break;
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Acting on the UI
        GameObject Showing(string path)
        {
            GameObject go = Resolve(path);
            if (go == null) { Error("no object at " + path); return null; }
            if (!go.activeInHierarchy) { Error(path + " is not showing"); return null; }
            return go;
        }

        bool Click(List<string> a)
        {
            if (a.Count < 2) { Error("usage: click PATH [Method [arg]]"); return false; }
            GameObject go = Showing(a[1]);
            if (go == null) return false;
            if (a.Count >= 3)
            {
                string arg = a.Count > 3 ? string.Join(" ", a.Skip(3)) : null;
                foreach (Component c in go.GetComponents<Component>())
                {
                    MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == a[2] && x.GetParameters().Length == (arg == null ? 0 : 1));
                    if (m == null) continue;
                    UnityStandIn.CallMethod(c, a[2], arg, out _);
                    RunFrames(FramesAfterCommand);
                    Ok();
                    return false;
                }
                Error("no public method " + a[2] + (arg == null ? "()" : "(arg)") + " on " + a[1]);
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<IPointerClickHandler>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
                if (handlers.Count == 0) continue;
                if (handlers.OfType<Selectable>().Any(s => !s.interactable)) { Error(a[1] + " is not interactable"); return false; }
                var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = Input.mousePosition };
                foreach (var handler in handlers) handler.OnPointerClick(data);
                RunFrames(FramesAfterCommand);
                Ok();
                return false;
            }
            Error(a[1] + " takes no click");
            return false;
        }

        bool Set(List<string> a)
        {
            if (a.Count < 3) { Error("usage: set PATH VALUE"); return false; }
            GameObject go = Showing(a[1]);
            if (go == null) return false;
            string v = string.Join(" ", a.Skip(2));
            Selectable sel = go.GetComponent<Selectable>();
            if (sel != null && !sel.interactable) { Error(a[1] + " is not interactable"); return false; }
            if (go.GetComponent<Toggle>() is Toggle tg)
            {
                bool on = v == "1" || v.Equals("on", StringComparison.OrdinalIgnoreCase) || v.Equals("true", StringComparison.OrdinalIgnoreCase);
                if (!on && !(v == "0" || v.Equals("off", StringComparison.OrdinalIgnoreCase) || v.Equals("false", StringComparison.OrdinalIgnoreCase))) { Error("toggle value is on/off"); return false; }
                tg.isOn = on;
            }
            else if (go.GetComponent<Slider>() is Slider s)
            {
                if (!TryFloat(v, out float f)) { Error("slider value is a number"); return false; }
                s.value = f;
            }
            else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown d)
            {
                int i = d.options.FindIndex(o => o.text == v);
                if (i < 0 && !(int.TryParse(v, out i) && i >= 0 && i < d.options.Count)) { Error("no option " + v); return false; }
                d.value = i;
            }
            else if (go.GetComponent<TMP_InputField>() is TMP_InputField f)
            {
                f.text = v;
                f.onEndEdit.Invoke(f.text);
            }
            else { Error(a[1] + " has no value to set"); return false; }
            RunFrames(FramesAfterCommand);
            Ok();
            return false;
        }
        #endregion

        #region Keys and mouse
        bool Key(List<string> a)
        {
            float hold = 0;
            if (a.Count < 2 || a.Count > 3 || !Enum.TryParse(a[1], true, out KeyCode key) || int.TryParse(a[1], out _) || a.Count == 3 && (!TryFloat(a[2], out hold) || hold < 0)) { Error("usage: key NAME [SECONDS] (a KeyCode, held that long)"); return false; }
            UnityStandIn.SetKey(key, true);
            RunFrames(Math.Max(1, (int)Math.Ceiling(hold / UnityStandIn.FrameStep - 1e-4)));
            UnityStandIn.SetKey(key, false);
            RunFrames(FramesAfterCommand);
            Ok();
            return false;
        }

        static bool ToScreen(List<string> a, int at, out Vector3 screen)
        {
            screen = default;
            if (!TryFloat(a[at], out float x) || !TryFloat(a[at + 1], out float y)) return false;
            Camera cam = Camera.main;
            // No world camera (the logo, the title): the position is taken on the screen.
            screen = cam == null ? new Vector3(x, y, 0) : cam.WorldToScreenPoint(new Vector3(x, y, 0));
            screen.z = 0;
            return true;
        }

        bool Tap(List<string> a)
        {
            if (a.Count != 3) { Error("usage: tap X Y"); return false; }
            if (!ToScreen(a, 1, out Vector3 p)) { Error("usage: tap X Y"); return false; }
            UnityStandIn.SetMousePosition(p);
            RunFrames(1);
            UnityStandIn.SetMouseButton(0, true);
            RunFrames(1);
            UnityStandIn.SetMouseButton(0, false);
            RunFrames(FramesAfterCommand);
            Ok();
            return false;
        }

        bool Drag(List<string> a)
        {
            if (a.Count != 5 && (a.Count != 6 || a[5] != "right")) { Error("usage: drag X1 Y1 X2 Y2 [right]"); return false; }
            if (!ToScreen(a, 1, out Vector3 from) || !ToScreen(a, 3, out Vector3 to)) { Error("usage: drag X1 Y1 X2 Y2 [right]"); return false; }
            const int steps = 6;
            int button = a.Count == 6 ? 1 : 0;
            UnityStandIn.SetMousePosition(from);
            RunFrames(1);
            UnityStandIn.SetMouseButton(button, true);
            RunFrames(1);
            for (int i = 1; i <= steps; i++)
            {
                UnityStandIn.SetMousePosition(Vector3.Lerp(from, to, (float)i / steps));
                RunFrames(1);
            }
            UnityStandIn.SetMouseButton(button, false);
            RunFrames(FramesAfterCommand);
            Ok();
            return false;
        }

        bool Wheel(List<string> a)
        {
            if (a.Count != 2 || !TryFloat(a[1], out float n)) { Error("usage: wheel N"); return false; }
            UnityStandIn.SetAxis("Mouse ScrollWheel", n);
            RunFrames(1);
            UnityStandIn.SetAxis("Mouse ScrollWheel", 0);
            RunFrames(FramesAfterCommand);
            Ok();
            return false;
        }

        bool Wait(List<string> a)
        {
            if (a.Count != 2 || !TryFloat(a[1], out float s) || s < 0) { Error("usage: wait SECONDS"); return false; }
            RunFrames(Math.Max(1, (int)Math.Ceiling(s / UnityStandIn.FrameStep - 1e-4)));
            Ok();
            return false;
        }
        #endregion
    }
}
