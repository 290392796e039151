// Stand-in for the Unity engine (UnityEngine), not Unity itself: the object model the scripts in
// src/ call (objects, components, transforms, finding, instantiating, destroying).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        internal virtual bool Destroyed { get { return false; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.Destroyed; }

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !Dead(o); }

        /// <summary>
        /// Only a GameObject can be copied; any other Object fails the cast with an
        /// InvalidCastException, whereas Unity also clones a component passed in.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (!(pair.Value is Component) || pair.Value is Transform) continue;
                for (Type t = pair.Value.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = f.GetValue(pair.Value) as Object;
                        if (!ReferenceEquals(value, null) && map.ContainsKey(value))
                            f.SetValue(pair.Value, map[value]);
                    }
                }
            }
            Engine.Wake();
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.self = source.self;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component clone = c.Clone(go);
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        /// <summary>
        /// Only a GameObject is queued; a component passed here stays in place, whereas Unity
        /// removes it from its object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null && !Engine.doomed.Contains(go))
                Engine.doomed.Add(go);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool self = true;
        internal bool kept;
        internal bool gone;
        internal readonly List<Component> components = new List<Component>();
        readonly Transform m_transform;

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.gameObject = this;
            components.Add(m_transform);
            Engine.objects.Add(this);
        }

        internal override bool Destroyed { get { return gone; } }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get { return self && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        // Unity 4's shortcut: reads whether the object is active in the hierarchy.
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value) { self = value; }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            if (!activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in m_transform.children)
                child.gameObject.Collect(found);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(c => need.type.IsInstanceOfType(c)))
                    AddComponent(need.type);
            }
            // Nothing here calls Awake before returning, as Unity does for a new MonoBehaviour.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A name with '/' in it is matched whole, whereas Unity reads it as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Live().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Live().FirstOrDefault(g => g.tag == tag);
        }

        /// <summary>
        /// An unknown tag gives an empty array here, where Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Live().Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool Destroyed { get { return gameObject.gone; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public Transform transform { get { return gameObject.transform; } }

        public bool active { get { return gameObject.active; } set { gameObject.active = value; } }

        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public AudioSource audio { get { return gameObject.audio; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

        /// <summary>
        /// MemberwiseClone copies every field, private ones included, and shares lists and other
        /// reference values with the source; Unity copies through serialization, so private fields
        /// not marked for it start at their defaults.
        /// </summary>
        internal virtual Component Clone(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(new Engine.Routine { owner = this, body = routine });
        }

        internal override Component Clone(GameObject owner)
        {
            var copy = (MonoBehaviour)base.Clone(owner);
            copy.awoken = false;
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition; }
            set { localPosition = m_parent == null ? value : m_parent.rotation.Inverse() * (value - m_parent.position); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : m_parent.rotation.Inverse() * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        // Setting the parent keeps the world position and rotation, as in Unity.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        internal void Attach(Transform newParent)
        {
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        /// <summary>
        /// Looks only at direct children by exact name; Unity also takes a path such as "a/b".
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }

        public Transform FindChild(string name) { return Find(name); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        internal override Component Clone(GameObject owner)
        {
            throw new InvalidOperationException("a Transform is made with its GameObject");
        }
    }
}
