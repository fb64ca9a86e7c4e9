// Stand-in for UnityEngine's Transform (parent/child tree with local and world position, rotation and scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        [NonSerialized] internal Vector3 _localPosition;
        [NonSerialized] internal Quaternion _localRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 _localScale = Vector3.one;

        protected internal Transform()
        {
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        public int childCount { get { return _children.Count; } }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get
            {
                Quaternion r = _localRotation;
                for (Transform t = _parent; t != null; t = t._parent) r = t._localRotation * r;
                return r;
            }
            set
            {
                Quaternion q = Quaternion.Normalize(value);
                _localRotation = _parent == null ? q : Quaternion.Normalize(Quaternion.Inverse(_parent.rotation) * q);
            }
        }

        /// <summary>
        /// Multiplies the local scales axis by axis and leaves rotation out; Unity's lossyScale
        /// comes from the whole world matrix, so under a rotated parent with uneven scale the two
        /// can differ.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = _localScale;
                for (Transform t = _parent; t != null; t = t._parent) s = Vector3.Scale(s, t._localScale);
                return s;
            }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = position;
            for (Transform t = this; t != null; t = t._parent)
            {
                p = t._localPosition + t._localRotation * Vector3.Scale(t._localScale, p);
            }
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = _parent == null ? position : _parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return Divide(p, _localScale);
        }

        // Self space: moves along the object's own axes (scale ignored).
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        // Self space.
        public void Rotate(Vector3 eulers) { _localRotation = Quaternion.Normalize(_localRotation * Quaternion.Euler(eulers)); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            for (Transform t = p; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own children.");
                    return;
                }
            }
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            SceneData oldScene = go.RootScene;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;

            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            else go.sceneData = oldScene;

            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                _localScale = p == null ? ws : Divide(ws, p.lossyScale);
            }
            World.ActiveChanged(go, wasActive);
        }

        // AddComponent<RectTransform>() on an object with a plain Transform replaces it, as Unity does.
        internal RectTransform ToRectTransform()
        {
            GameObject go = gameObject;
            var rt = new RectTransform();
            rt._parent = _parent;
            rt._localPosition = _localPosition;
            rt._localRotation = _localRotation;
            rt._localScale = _localScale;
            rt._children.AddRange(_children);
            foreach (Transform c in _children) c._parent = rt;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = rt;
            rt._gameObject = go;
            go.components[go.components.IndexOf(this)] = rt;
            go._transform = rt;
            World.Register(rt);
            destroyed = true;
            return rt;
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x != 0f ? a.x / b.x : a.x, b.y != 0f ? a.y / b.y : a.y, b.z != 0f ? a.z / b.z : a.z);
        }
    }
}
