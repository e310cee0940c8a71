// The console host's scenes: what the Unity scenes would hold. Each scene names its scripts and the
// objects the code finds by name; every public (or [SerializeField]) field the scene would have
// wired gets a new object named after the field, arrays sized as the code indexes them, and the
// children and UI components the code reaches on a host-built object are made when first reached.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace ConsoleHost
{
    public partial class Host
    {
        bool building;
        GameObject prefabs;
        readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
        readonly List<Component> unwired = new List<Component>();

        static readonly Assembly GameAssembly = typeof(Managers).Assembly;
        static readonly HashSet<System.Type> OnDemand = new HashSet<System.Type>
        {
            typeof(Text), typeof(Image), typeof(RawImage), typeof(Button), typeof(InputField), typeof(Toggle),
            typeof(Slider), typeof(ScrollRect), typeof(Animator), typeof(Canvas),
        };

        /// <summary>Array and list sizes by "Script.field" (or "field"); an array not named here has 2.</summary>
        static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>();
        /// <summary>Fields whose object starts hidden in the scene.</summary>
        static readonly HashSet<string> Hidden = new HashSet<string>();
        /// <summary>Children made up front where the code counts them (childCount) before reaching one.</summary>
        static readonly Dictionary<string, int> Children = new Dictionary<string, int>();
        /// <summary>Scripts whose panels and pop-ups (fields named so) start hidden.</summary>
        static readonly HashSet<System.Type> ClosedPanels = new HashSet<System.Type>();
        static readonly string[] PanelPrefixes = { "panel", "popup", "scroll", "allGamePlay", "allMiniGame", "objectHelp", "topTaiXiuPanel", "topHuListPanel", "thongKe", "txtTimeCountDown", "chitTiet", "khoaTaiKhoanDialog", "moneyChangeLogPanel" };
        /// <summary>Panels the code shows and hides by moving them: they start off the canvas.</summary>
        static readonly HashSet<string> Offscreen = new HashSet<string>();
        /// <summary>Tags of the objects made for a field, where the code acts by tag.</summary>
        static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
        /// <summary>Fields holding a prefab (kept under an inactive holder), with the scripts it carries.</summary>
        static readonly Dictionary<string, System.Type[]> Prefabs = new Dictionary<string, System.Type[]>();

        void BuildScene(string scene)
        {
            building = true;
            named.Clear();
            unwired.Clear();
            List<GameObject> roots = new List<GameObject>();
            prefabs = Node("Prefabs", null);
            prefabs.SetActive(false);
            switch (scene)
            {
                case "LogIn": BuildLogIn(roots); break;
                case "TaiXiu": BuildTaiXiu(roots); break;
                case "ThreeTrees": BuildTables(roots, false); break;
                case "XiDach": BuildTables(roots, true); break;
            }
            WireWaiting();
            building = false;
            foreach (GameObject r in roots) r.SetActive(true);
        }

        /// <summary>A host-built object; roots start inactive so every field is wired before Awake.</summary>
        GameObject Node(string name, GameObject parent)
        {
            GameObject g = new GameObject(name);
            g.AddComponent<HostPart>();
            if (parent != null) g.transform.SetParent(parent.transform);
            return g;
        }

        /// <summary>A scene object that the code finds by name, optionally carrying scripts.</summary>
        GameObject Named(string name, GameObject parent, params System.Type[] scripts)
        {
            GameObject g = Node(name, parent);
            named[name] = g;
            foreach (System.Type t in scripts) unwired.Add(g.AddComponent(t));
            return g;
        }

        GameObject Root(List<GameObject> roots, string name, params System.Type[] scripts)
        {
            GameObject g = Named(name, null, scripts);
            g.SetActive(false);
            roots.Add(g);
            return g;
        }

        static void Set(Component c, string field, object value)
        {
            c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
        }

        static IEnumerable<FieldInfo> SceneFields(System.Type t)
        {
            for (; t != null && t.Assembly == GameAssembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) yield return f;
        }

        void Wire(Component c)
        {
            foreach (FieldInfo f in SceneFields(c.GetType()))
            {
                string key = c.GetType().Name + "." + f.Name;
                object v = f.GetValue(c);
                System.Type ft = f.FieldType;
                if (ft.IsArray && IsSceneType(ft.GetElementType()))
                {
                    if (v != null && ((Array)v).Length > 0) continue;
                    int n = Size(key, f.Name, 2);
                    Array a = Array.CreateInstance(ft.GetElementType(), n);
                    for (int i = 0; i < n; i++) a.SetValue(Make(ft.GetElementType(), f.Name + i, c, key), i);
                    f.SetValue(c, a);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList list = (IList)v ?? (IList)Activator.CreateInstance(ft);
                    System.Type et = ft.GetGenericArguments()[0];
                    if (list.Count == 0 && IsSceneType(et))
                        for (int i = 0, n = Size(key, f.Name, 0); i < n; i++) list.Add(Make(et, f.Name + i, c, key));
                    f.SetValue(c, list);
                }
                else if (IsSceneType(ft) && (v == null || (v is UnityEngine.Object o && o == null)))
                {
                    f.SetValue(c, Make(ft, f.Name, c, key));
                }
            }
        }

        /// <summary>Wires the scripts waiting, and those their fields bring in.</summary>
        void WireWaiting()
        {
            while (unwired.Count > 0)
            {
                Component c = unwired[0];
                unwired.RemoveAt(0);
                Wire(c);
            }
        }

        static int Size(string key, string field, int fallback)
        {
            return Sizes.TryGetValue(key, out int n) || Sizes.TryGetValue(field, out n) ? n : fallback;
        }

        static bool IsSceneType(System.Type t)
        {
            return t == typeof(GameObject) || t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t);
        }

        object Make(System.Type t, string name, Component owner, string key)
        {
            if (t == typeof(Sprite)) { Sprite s = Sprite.Create(new Texture2D(8, 8) { name = name }, new Rect(0, 0, 8, 8), Vector2.zero); s.name = name; return s; }
            if (typeof(Texture).IsAssignableFrom(t)) return new Texture2D(8, 8) { name = name };
            if (t.Assembly == GameAssembly)
            {
                Component existing = Engine.AllComponents().FirstOrDefault(x => t.IsInstanceOfType(x));
                if (existing != null) return existing;
            }
            if (named.TryGetValue(name, out GameObject found)) return Part(found, t);
            bool prefab = Prefabs.TryGetValue(key, out System.Type[] scripts) || Prefabs.TryGetValue(name, out scripts);
            GameObject g = Node(name, prefab ? prefabs : owner.gameObject);
            if (prefab) foreach (System.Type s in scripts) unwired.Add(g.AddComponent(s));
            if (Hidden.Contains(key) || Hidden.Contains(name) || (ClosedPanels.Contains(owner.GetType()) && !name.StartsWith("panelMucCuoc") && PanelPrefixes.Any(name.StartsWith)))
                g.SetActive(false);
            string field = key.Substring(key.IndexOf('.') + 1);
            if (Tags.TryGetValue(field, out string tag)) g.tag = tag;
            if (Children.TryGetValue(field, out int children))
                for (int i = 0; i < children; i++) Node(name + "/" + i, g).SetActive(false);
            if (Offscreen.Contains(key) || Offscreen.Contains(name)) g.transform.localPosition = new Vector3(0, 2000, 0);
            return Part(g, t);
        }

        object Part(GameObject g, System.Type t)
        {
            if (t == typeof(GameObject)) return g;
            if (typeof(Transform).IsAssignableFrom(t)) return g.transform;
            Component c = g.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType);
            if (c != null) return c;
            c = g.AddComponent(t);
            if (t.Assembly == GameAssembly) unwired.Add(c);
            return c;
        }

        /// <summary>A UI part or a script that the code asks a host-built object for, wired before its Awake.</summary>
        Component MissingComponent(GameObject g, System.Type t)
        {
            if (!(OnDemand.Contains(t) || (t.Assembly == GameAssembly && typeof(MonoBehaviour).IsAssignableFrom(t))) || !g.HasPart()) return null;
            bool was = building;
            building = true;
            Component made = Engine.AddComponent(g, t, c =>
            {
                unwired.Add(c);
                WireWaiting();
            });
            building = was;
            return made;
        }

        bool MissingChild(Transform t, string name)
        {
            if (!t.gameObject.HasPart()) return false;
            bool was = building;
            building = true;
            Node(name ?? t.name + "/" + t.childCount, t.gameObject);
            building = was;
            return true;
        }
    }

    static class HostExtensions
    {
        public static bool HasPart(this GameObject g) { return g.GetComponents<HostPart>().Length > 0; }
    }
}
