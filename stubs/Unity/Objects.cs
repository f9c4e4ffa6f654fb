// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject). Not Unity: just enough for the
// game's scripts to run in a console host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        private static bool IsNull(Object o) => o is null || o.destroyed;

        /// <summary>
        /// Destruction here takes effect at once: the object, its components and, for a GameObject,
        /// its whole subtree read as null on return, while Unity defers the destruction until the
        /// end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        /// <summary>
        /// This stub marks the root of a child's hierarchy as kept, while Unity applies
        /// DontDestroyOnLoad only to root GameObjects and warns for any other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T found) return found;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>Clones the whole hierarchy with every component and its serialized fields;
        /// references into the original's hierarchy point at the clone's counterparts.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject clone;
            using (Engine.SuspendMessages())
            {
                clone = CloneTree(source, parent, map, pairs);
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
            }
            clone.name = source.name + "(Clone)";
            Engine.Awaken(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var clone = new GameObject(source.name, parent);
            clone.activeSelf = source.activeSelf;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                Component copy = c is Transform ? clone.transform : clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, clone.transform, map, pairs);
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool ownEngineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!ownEngineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CloneValue(item, map));
                    return newList;
                // The copy keeps listeners added with AddListener, whereas a Unity clone gets only
                // the event's persistent calls and none of its runtime listeners.
                case Events.UnityEventBase unityEvent:
                    return unityEvent.Copy();
                default:
                    // A field holding an instance of a plain serializable class falls through to
                    // here, so the clone shares that instance with the original; Unity's
                    // serializer gives the clone its own copy.
                    return value;
            }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool keptOnLoad;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, Transform parent)
        {
            this.name = name;
            // Every new object gets a RectTransform here, while Unity's GameObject constructor
            // gives it a plain Transform.
            transform = (Transform)Attach(new RectTransform());
            if (parent) transform.SetParent(parent, false);
            else Engine.roots.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was && !activeInHierarchy) Engine.Disable(this);
            else if (!was && activeInHierarchy) Engine.Awaken(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the component, first adding what its [RequireComponent] attributes ask for.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b) Engine.DisableBehaviour(b);
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        internal void DestroyTree()
        {
            if (activeInHierarchy) Engine.Disable(this);
            if (transform.parent) transform.parent.children.Remove(transform);
            else Engine.roots.Remove(this);
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, onEnableCalled, started;
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!value) Engine.DisableBehaviour(this, false);
                else if (gameObject.activeInHierarchy) Engine.Wake(this);
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is named after its type here; Unity leaves the name of a new
        /// ScriptableObject empty.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public Transform root => parentTransform ? parentTransform.root : this;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // World position here only adds the parents' local positions and ignores their
            // rotation and scale, which Unity applies; a child at local (1,0,0) under a parent at
            // (5,0,0) turned 90 degrees reads (6,0,0) here.
            get => (parentTransform ? parentTransform.position : Vector3.zero) + localPosition;
            set => localPosition = value - (parentTransform ? parentTransform.position : Vector3.zero);
        }

        /// <summary>
        /// The world rotation here is just the local one, with no parent rotation composed in as
        /// Unity does.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (!current) return null;
            }
            return current;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform) parentTransform.children.Remove(this);
            else Engine.roots.Remove(go);
            parentTransform = newParent;
            if (newParent) newParent.children.Add(this);
            else Engine.roots.Add(go);
            if (worldPositionStays) position = world;
            if (was && !go.activeInHierarchy) Engine.Disable(go);
            else if (!was && go.activeInHierarchy) Engine.Awaken(go);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
    }
}
