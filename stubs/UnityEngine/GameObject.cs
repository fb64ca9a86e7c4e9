// Stand-in for UnityEngine's GameObject (component container with active state, tag and scene).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal SceneData sceneData;   // meaningful on roots; children belong to their root's scene

        /// <summary>
        /// Only the name constructor exists here; Unity also offers a parameterless one and one
        /// taking component types.
        /// </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            sceneData = World.Active;
            World.Objects.Add(this);
            if (withTransform) Attach(new Transform());
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return _transform; } }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return _activeSelf; } }

        // Active in a live scene (prefab templates are never active in hierarchy).
        public bool activeInHierarchy { get { return !destroyed && ActiveChain && RootScene != World.Prefabs; } }

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t.gameObject._activeSelf) return false;
                }
                return true;
            }
        }

        internal SceneData RootScene { get { return _transform.root.gameObject.sceneData; } }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            World.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type t = req.m_Type0;
                if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform)) return _transform.ToRectTransform();
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb) mb.WakeUp();
            return c;
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            components.Add(c);
            if (c is Transform t) _transform = t;
            World.Register(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Unity also has overloads without includeInactive, which treat it as false; here it must
        /// always be passed.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list, false);
            T[] result = new T[list.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)list[i];
            return result;
        }

        // Depth first, this object first; inactive objects are skipped unless asked for.
        void CollectInChildren(Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !ActiveChain) return;
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in _transform._children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }
    }
}
