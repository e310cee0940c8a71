// The console host: Unity's part and no more. It builds each scene's objects with their scripts,
// runs the frames, delivers clicks, typing and the mouse button, and prints what the screen shows
// (Debug.Log lines, each Text that changes, each panel shown or hidden, each scene load).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace ConsoleHost
{
    /// <summary>Marks an object that the host built, so the parts the code reaches are made on demand.</summary>
    public class HostPart : Component { }

    public partial class Host
    {
        public const float FrameTime = 1f / 60f;
        readonly List<string> lines = new List<string>();
        readonly object gate = new object();
        public bool Echo = true;
        bool typing;
        /// <summary>Texts changed, by the time of their last change: printed once they hold still for 0.1 s (a tween prints its end).</summary>
        readonly Dictionary<Component, float> changed = new Dictionary<Component, float>();
        readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
        public bool Quit { get; private set; }

        public Host()
        {
            Engine.Reset();
            Engine.Output = Print;
            Engine.BuildScene = BuildScene;
            Engine.OnTextChanged = (t, v) => { if (!building && !typing) changed[t] = Time.time; };
            Engine.OnActiveChanged = (g, v) => { if (!building && g.transform.parent != null && g.transform.parent.gameObject.activeInHierarchy) Print((v ? "[show] " : "[hide] ") + Label(g.transform)); };
            Engine.OnMoved = Moved;
            Engine.MissingComponent = MissingComponent;
            Engine.MissingChild = MissingChild;
        }

        /// <summary>Everything printed so far.</summary>
        public List<string> Lines { get { lock (gate) return lines.ToList(); } }

        void Print(string line)
        {
            lock (gate) lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        /// <summary>Points the client at a server: the PlayerPrefs keys Managers and LogoChangeLink read.</summary>
        public static void PointAt(string server, string port, string protocol)
        {
            if (server != null) PlayerPrefs.SetString("server", server);
            if (port != null) PlayerPrefs.SetString("port", port);
            if (protocol != null) PlayerPrefs.SetString("http", protocol);
        }

        /// <summary>Loads scene 0, as the player does when it starts.</summary>
        public void Start()
        {
            BuildScene(UnityEngine.SceneManagement.SceneManager.BuildScenes[0]);
            Frame();
        }

        public void Frame()
        {
            Engine.Frame(FrameTime);
            foreach (var pair in changed.Where(p => Time.time - p.Value >= 0.1f).ToList())
            {
                changed.Remove(pair.Key);
                string value = pair.Key is Text t ? t.text : ((InputField)pair.Key).text;
                if (pair.Key != null && (!shown.TryGetValue(pair.Key, out string old) || old != value)) Print("[text] " + Label(pair.Key.transform) + " = " + value);
                shown[pair.Key] = value;
            }
            Thread.Sleep((int)(FrameTime * 1000));
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public void Wait(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end) Frame();
        }

        /// <summary>Runs frames until a printed line contains the text (true), or the seconds pass.</summary>
        public bool WaitFor(string text, float seconds = 10, int from = 0)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                if (Lines.Skip(from).Any(l => l.Contains(text))) return true;
                Frame();
            }
            return Lines.Skip(from).Any(l => l.Contains(text));
        }

        // ---------------- commands ----------------

        /// <summary>Runs one command line: click, type, press, release, wait, show, quit.</summary>
        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            string[] parts = line.Split(new[] { ' ' }, 2);
            string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                switch (verb)
                {
                    case "click": Click(rest); break;
                    case "type": Type(rest); break;
                    case "press": Press(rest); break;
                    case "release": Input.Release(); break;
                    case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return;
                    case "show": Show(rest); break;
                    case "quit": Engine.Quit(); Quit = true; return;
                    default: Print("[host] unknown command: " + verb + " (click, type, press, release, wait, show, quit)"); return;
                }
            }
            catch (HostException e) { Print("[host] " + e.Message); return; }
            Frame();
        }

        /// <summary>Mouse button 0 down, at "x y" on the screen when given.</summary>
        static void Press(string at)
        {
            string[] xy = at.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (xy.Length == 2) Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
            Input.Press();
        }

        class HostException : Exception { public HostException(string m) : base(m) { } }

        /// <summary>"Type.member" or "Type[i].member": the i-th live script of that type in the scene.</summary>
        static (object target, string member) Resolve(string path)
        {
            int dot = path.LastIndexOf('.');
            if (dot < 0) throw new HostException("expected Component.member: " + path);
            string typeName = path.Substring(0, dot), member = path.Substring(dot + 1);
            int index = 0;
            int br = typeName.IndexOf('[');
            if (br >= 0)
            {
                index = int.Parse(typeName.Substring(br + 1, typeName.IndexOf(']') - br - 1));
                typeName = typeName.Substring(0, br);
            }
            List<Component> found = Engine.AllComponents().Where(c => c.GetType().Name == typeName && c.gameObject.activeInHierarchy).ToList();
            if (index >= found.Count) throw new HostException("no " + typeName + (index > 0 ? "[" + index + "]" : string.Empty) + " in this scene");
            return (found[index], member);
        }

        void Click(string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            var (target, member) = Resolve(parts[0]);
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == member && x.GetParameters().Length <= 1)
                .OrderByDescending(x => x.GetParameters().Length == (parts.Length > 1 ? 1 : 0)).FirstOrDefault();
            if (m == null) throw new HostException("no button method " + parts[0]);
            object[] args = m.GetParameters().Select(p => Convert(parts.Length > 1 ? parts[1] : null, p.ParameterType)).ToArray();
            Engine.Post(() => m.Invoke(target, args));
        }

        static object Convert(string text, System.Type type)
        {
            if (type == typeof(string)) return text;
            if (text == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(int)) return int.Parse(text);
            if (type == typeof(long)) return long.Parse(text);
            if (type == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(GameObject)) return Engine.Roots().SelectMany(Engine.Tree).FirstOrDefault(g => g.name == text) ?? throw new HostException("no object " + text);
            throw new HostException("cannot pass " + type.Name);
        }

        void Type(string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            var (target, member) = Resolve(parts[0]);
            FieldInfo f = target.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            InputField input = f?.GetValue(target) as InputField;
            if (input == null) throw new HostException(parts[0] + " is not an input field");
            typing = true;
            input.text = parts.Length > 1 ? parts[1] : string.Empty;
            typing = false;
            shown[input] = input.text;
        }

        void Show(string rest)
        {
            var (target, member) = Resolve(rest);
            FieldInfo f = target.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            PropertyInfo p = f == null ? target.GetType().GetProperty(member) : null;
            if (f == null && p == null) throw new HostException("no field " + rest);
            Print("[show] " + rest + " = " + Describe(f != null ? f.GetValue(target) : p.GetValue(target)));
        }

        static string Describe(object v)
        {
            switch (v)
            {
                case null: return "null";
                case Text t: return t.text;
                case Image i: return i.sprite == null ? "no image" : i.sprite.name;
                case InputField i: return i.text;
                case GameObject g: return g == null ? "destroyed" : (g.activeInHierarchy ? "shown" : "hidden") + " at " + g.transform.localPosition;
                case Component c: return Describe(c.gameObject);
                case string s: return s;
                case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Describe)) + "]";
                default: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }

        // ---------------- what the screen shows ----------------

        /// <summary>An object's name, with its parent's where the name alone is not unique (a seat's "Ten").</summary>
        static string Label(Transform t)
        {
            if (t.parent == null || Engine.Roots().SelectMany(Engine.Tree).Count(g => g.name == t.name) < 2) return t.name;
            return t.parent.name + "/" + t.name;
        }

        /// <summary>Panels are shown and hidden by moving them: far off the canvas counts as hidden.</summary>
        void Moved(Transform t)
        {
            if (building || t.gameObject.GetComponent<HostPart>() == null) return;
            Vector3 p = t.localPosition;
            bool off = Math.Abs(p.x) >= 1000 || Math.Abs(p.y) >= 800;
            Print((off ? "[hide] " : "[show] ") + Label(t) + " (moved to " + p.x + ", " + p.y + ")");
        }
    }
}
