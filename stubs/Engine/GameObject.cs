// Stand-in for UnityEngine.GameObject and Component: activation (Awake on the first activation,
// coroutines stopped on deactivation), tags, components looked up by type or interface, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool keptOnLoad;
        [NonSerialized] readonly Transform m_transform;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.gameObject = this;
            components.Add(m_transform);
            EngineHost.objects.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        /// <summary>
        /// Only Awake runs when this makes an object active, and only once per behaviour, whereas
        /// Unity also calls OnEnable and OnDisable on such a change, which this stub does not.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (!wasActive && activeInHierarchy) Wake(this);
            if (wasActive && !activeInHierarchy) StopTree(this);
        }

        /// Awake for every behaviour that is active in the hierarchy and has not woken yet.
        internal static void Wake(GameObject go)
        {
            if (EngineHost.loading || !go.activeInHierarchy) return;
            WakeTree(go);
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeSelfField || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) mb.WakeUp();
            foreach (Transform child in go.transform.children.ToArray())
                WakeTree(child.gameObject);
        }

        static void StopTree(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            foreach (Transform child in go.transform.children)
                StopTree(child.gameObject);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            foreach (FieldInfo f in SerializedFields(type))
            {
                // As Unity's serializer does: no null arrays, lists, events or curves.
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                else if (f.FieldType == typeof(UnityEvent) || f.FieldType == typeof(AnimationCurve)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach(typeof(T));
            if (c is MonoBehaviour mb && !EngineHost.loading && activeInHierarchy) mb.WakeUp();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) found.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, found);
        }

        /// <summary>
        /// A name that matches no method does nothing here, whereas Unity, with its default
        /// RequireReceiver option, logs an error for a message that has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null) m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        /// Marks the whole tree destroyed (called at the end of the frame).
        internal void DestroyNow()
        {
            if (destroyed) return;
            transform.AttachTo(null);
            MarkDestroyed(this);
        }

        /// <summary>
        /// Destroying calls no OnDestroy or OnDisable on the behaviours, as Unity does; it only
        /// stops their coroutines and sets the destroyed flags down the tree.
        /// </summary>
        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
            internal set { m_gameObject = value; }
        }

        public Transform transform { get { return m_gameObject.transform; } }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        /// <summary>
        /// Setting this only stores the flag, though Unity calls OnEnable or OnDisable on a change;
        /// the host still skips Start and Update of a disabled behaviour.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }
}
