// Stand-in for Unity 4's UnityEngine.Transform: the hierarchy (parent, children, root, Find/FindChild by
// path) and real position/rotation/scale math through the parents.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot;
        internal Vector3 localScl;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
            localPos = new Vector3(0f, 0f, 0f);
            localRot = new Quaternion(0f, 0f, 0f, 1f);
            localScl = new Vector3(1f, 1f, 1f);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return (object)parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = (object)parentTransform == null ? value : Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
        public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

        // Product of the local scales up the chain (Unity's lossyScale, ignoring skew from rotated parents).
        internal Vector3 lossyScale
        {
            get { return (object)parentTransform == null ? localScl : Mul(parentTransform.lossyScale, localScl); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Mul(localScl, point);
            return (object)parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (object)parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Div(Inverse(localRot) * (p - localPos), localScl);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }

        // Points forward at the target, with the world up as up.
        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            if (d.x * d.x + d.y * d.y + d.z * d.z < 1e-12f) return;
            rotation = Quaternion.LookRotation(d);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
                return (object)parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        // Setting the parent keeps the world position, rotation and (approximately) scale, as Unity does.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Transform p = (object)value == null || value.destroyed ? null : value;
                if (ReferenceEquals(p, parentTransform)) return;
                for (Transform t = p; (object)t != null; t = t.parentTransform)
                    if (ReferenceEquals(t, this)) return;   // would make a loop
                Vector3 wp = position;
                Quaternion wr = rotation;
                Vector3 ws = lossyScale;
                bool was = gameObject.activeInHierarchy;
                if ((object)parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = p;
                if ((object)p != null) p.children.Add(this);
                position = wp;
                rotation = wr;
                localScl = (object)p == null ? ws : Div(ws, p.lossyScale);
                Engine.ActiveChanged(gameObject, was);
            }
        }

        internal void DetachFromParent()
        {
            if ((object)parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws List's ArgumentOutOfRangeException here, where Unity throws
        /// its own exception, "Transform child out of bounds".
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        // A child by name, or a path of names ("Root/RHand/Traffic Light_01"); inactive children count too.
        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return q;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
