// Stand-in of the Unity engine: the base of every engine object, with Unity's null rules for
// destroyed objects, Destroy, Instantiate and DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = string.Empty;
        internal bool m_destroyed;
        internal bool m_destroyPending;
        internal bool m_keepOnLoad;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        // A destroyed object counts as null, as in Unity.
        private static bool isNull(Object pObject)
        {
            return ReferenceEquals(pObject, null) || pObject.m_destroyed;
        }

        public static implicit operator bool(Object pObject)
        {
            return !isNull(pObject);
        }

        public static bool operator ==(Object pA, Object pB)
        {
            bool aNull = isNull(pA);
            bool bNull = isNull(pB);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(pA, pB);
        }

        public static bool operator !=(Object pA, Object pB)
        {
            return !(pA == pB);
        }

        // As in Unity, a destroyed object still equals itself (so lists can remove it).
        public override bool Equals(object pOther)
        {
            return ReferenceEquals(this, pOther) || (pOther == null && m_destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object pObject)
        {
            Engine.Destroy(pObject, 0f);
        }

        public static void Destroy(Object pObject, float pDelay)
        {
            Engine.Destroy(pObject, pDelay);
        }

        public static Object Instantiate(Object pOriginal)
        {
            GameObject original = asGameObject(pOriginal);
            return Engine.Instantiate(original, original.transform.position, original.transform.rotation);
        }

        public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
        {
            return Engine.Instantiate(asGameObject(pOriginal), pPosition, pRotation);
        }

        /// <summary>
        /// Unity can also clone a component or another asset and returns the copy of whatever was
        /// passed; here anything but a GameObject throws ArgumentException.
        /// </summary>
        private static GameObject asGameObject(Object pOriginal)
        {
            if (isNull(pOriginal))
            {
                throw new ArgumentException("The thing you want to instantiate is null.");
            }
            GameObject go = pOriginal as GameObject;
            if (go == null)
            {
                throw new ArgumentException("Only a GameObject can be instantiated here: " + pOriginal.GetType().Name);
            }
            return go;
        }

        public static void DontDestroyOnLoad(Object pTarget)
        {
            if (isNull(pTarget))
            {
                return;
            }
            Component component = pTarget as Component;
            GameObject go = component != null ? component.gameObject : pTarget as GameObject;
            if (go != null)
            {
                // Unity accepts only a root object or a component on one, and otherwise just
                // warns; this stub instead marks the topmost ancestor of whatever it is given.
                go.transform.root.gameObject.m_keepOnLoad = true;
            }
            else
            {
                pTarget.m_keepOnLoad = true;
            }
        }

        public static Object[] FindObjectsOfType(Type pType)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (pType.IsAssignableFrom(typeof(GameObject)))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_components)
                {
                    if (pType.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
