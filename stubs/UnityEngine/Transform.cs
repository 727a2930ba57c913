// Stand-in of the Unity engine: the transform hierarchy, with local and world position, rotation
// and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPos = position;
                Quaternion worldRot = rotation;
                Vector3 worldScale = lossyScale;
                if (m_parent != null)
                {
                    m_parent.m_children.Remove(this);
                }
                m_parent = value;
                if (value != null)
                {
                    value.m_children.Add(this);
                    Vector3 parentScale = value.lossyScale;
                    m_localScale = new Vector3(divide(worldScale.x, parentScale.x), divide(worldScale.y, parentScale.y), divide(worldScale.z, parentScale.z));
                }
                else
                {
                    m_localScale = worldScale;
                }
                position = worldPos;
                rotation = worldRot;
            }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        // Attaches without keeping the world pose, as Instantiate copies local poses.
        internal void setParentLocal(Transform pParent)
        {
            m_parent = pParent;
            pParent.m_children.Add(this);
        }

        internal void detach()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent = null;
            }
        }

        public Transform GetChild(int pIndex)
        {
            return m_children[pIndex];
        }

        // A name, or a path of names split by '/'.
        public Transform Find(string pName)
        {
            Transform current = this;
            foreach (string part in pName.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string pName)
        {
            return Find(pName);
        }

        public bool IsChildOf(Transform pParent)
        {
            for (Transform t = this; t != null; t = t.m_parent)
            {
                if (t == pParent)
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 pPoint)
        {
            // This scales by lossyScale and then rotates, so it matches Unity's full matrix only
            // when no ancestor with non-uniform scale has a rotated transform beneath it;
            // localToWorldMatrix chains full TRS matrices and can disagree with it.
            return position + rotation * Vector3.Scale(lossyScale, pPoint);
        }

        public Vector3 InverseTransformPoint(Vector3 pPoint)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (pPoint - position);
            Vector3 scale = lossyScale;
            return new Vector3(divide(local.x, scale.x), divide(local.y, scale.y), divide(local.z, scale.z));
        }

        // Turns about a world axis through a world point.
        public void RotateAround(Vector3 pPoint, Vector3 pAxis, float pAngle)
        {
            Quaternion turn = Quaternion.AngleAxis(pAngle, pAxis);
            position = pPoint + turn * (position - pPoint);
            rotation = turn * rotation;
        }

        // The older form: turns about a world axis through the transform's own position.
        public void RotateAround(Vector3 pAxis, float pAngle)
        {
            rotation = Quaternion.AngleAxis(pAngle, pAxis) * rotation;
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        private static float divide(float pValue, float pBy)
        {
            return pBy == 0f ? 0f : pValue / pBy;
        }
    }
}
