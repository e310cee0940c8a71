// Stand-in for the Unity engine (a host program, not rebuilt): the object model that src/ uses.
// A UnityEngine.Object made with `new` (not by AddComponent) or destroyed compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool alive;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.alive; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { Engine.Destroy(o); }
        /// <summary>
        /// The delay t is ignored, so the object is destroyed at once. Unity destroys it after t
        /// seconds.
        /// </summary>
        public static void Destroy(Object o, float t) { Engine.Destroy(o); }
        public static void DontDestroyOnLoad(Object o) { Engine.KeepOnLoad(o); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return Engine.Clone(original, parent); }
        /// <summary>
        /// Rotation is dropped here and only the position is set, while Unity applies both to the
        /// copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Engine.Clone(original, parent);
            Engine.TransformOf(copy).position = position;
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.AllComponents().OfType<T>().FirstOrDefault(c => (c as Component).gameObject.activeInHierarchy);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            alive = true;
            // Every GameObject gets a RectTransform in this stub, whereas Unity gives a plain
            // Transform to objects outside a UI.
            transform = new RectTransform();
            transform.Attach(this);
            components.Add(transform);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, value);
            if (!was && activeInHierarchy) Engine.Enable(this);
            else if (was && !activeInHierarchy) Engine.Disable(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c.alive && c is T t) return t;
            // When no live component matches, this returns what Engine.MissingComponent gives, if
            // that hook is set. Unity returns null.
            return Engine.MissingComponent != null ? Engine.MissingComponent(this, typeof(T)) as T : null;
        }
        public T[] GetComponents<T>() where T : class { return components.Where(c => c.alive).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() where T : class
        {
            foreach (Component c in components) if (c.alive && c is T t) return t;
            foreach (Transform child in transform.children.ToList())
            {
                T found = child.gameObject.activeInHierarchy ? child.gameObject.GetComponentInChildren<T>() : null;
                if (found != null) return found;
            }
            return null;
        }
        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return Engine.AddComponent(this, type, null); }

        public static GameObject Find(string name)
        {
            return Engine.Roots().SelectMany(Engine.Tree).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Roots().SelectMany(Engine.Tree).FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
    }

    public class Component : Object
    {
        GameObject go;
        internal void Attach(GameObject owner) { go = owner; alive = true; }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so setting it runs no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// In this stub, rotation, localRotation and the Euler angle fields are independent values,
        /// while Unity keeps them in step.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 eulerAngles;
        public Vector3 localEulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        /// <summary>
        /// worldPositionStays is ignored: localPosition is kept, so the world position shifts under
        /// a new parent. Unity keeps the world position when the flag is true.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            Engine.Reparented(this);
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            while (index >= children.Count && Engine.MissingChild != null && Engine.MissingChild(this, null)) { }
            return children[index];
        }
        public Transform Find(string n)
        {
            Transform found = children.FirstOrDefault(c => c.name == n);
            if (found == null && Engine.MissingChild != null && Engine.MissingChild(this, n)) found = children.FirstOrDefault(c => c.name == n);
            return found;
        }
        public void SetAsLastSibling() { if (_parent != null) { _parent.children.Remove(this); _parent.children.Add(this); } }
        public void SetAsFirstSibling() { if (_parent != null) { _parent.children.Remove(this); _parent.children.Insert(0, this); } }
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
        public void SetSiblingIndex(int i) { if (_parent != null) { _parent.children.Remove(this); _parent.children.Insert(Math.Min(i, _parent.children.Count), this); } }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { bool moved = !_localPosition.Equals(value); _localPosition = value; if (moved) Engine.Moved(this); }
        }
        public Vector3 position
        {
            // The world position is the parent's position plus the local position, with no parent
            // rotation or scale, which Unity would apply.
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }
}
