// Stand-in for UnityEngine.Transform: parent and children, local and world position, scale and
// rotation about z (world values follow the parents' position, rotation about z and scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform m_parent;
        Vector3 m_localPosition;
        Vector3 m_localEuler;
        Vector3 m_localScale = Vector3.one;

        public Transform parent { get { return m_parent; } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal void SetLocal(Transform from)
        {
            m_localPosition = from.m_localPosition;
            m_localEuler = from.m_localEuler;
            m_localScale = from.m_localScale;
        }

        /// Re-parents without touching the local values.
        internal void AttachTo(Transform newParent)
        {
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        /// Keeps the world position, as Unity does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            float angle = worldAngle;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            AttachTo(newParent);
            position = world;
            m_localEuler.z = angle - (newParent == null ? 0 : newParent.worldAngle);
            Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
            m_localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            if (!wasActive) GameObject.Wake(gameObject);
        }

        float worldAngle
        {
            get { return m_localEuler.z + (m_parent == null ? 0 : m_parent.worldAngle); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (m_parent == null) return m_localScale;
                Vector3 p = m_parent.lossyScale;
                return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            Vector3 scaled = new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
            return position + Rotate(scaled, worldAngle);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 d = Rotate(world - position, -worldAngle);
            Vector3 s = lossyScale;
            return new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return Normalized(m_localEuler); }
            set { m_localEuler = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Normalized(new Vector3(m_localEuler.x, m_localEuler.y, worldAngle)); }
            set { m_localEuler = new Vector3(value.x, value.y, value.z - (m_parent == null ? 0 : m_parent.worldAngle)); }
        }

        static Vector3 Normalized(Vector3 e)
        {
            return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }
    }
}
