// Stand-in of the Unity engine: a GameObject holds a Transform and components, and finds objects
// by name or tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_isAsset;
        private Transform m_transform;
        private bool m_active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string pName) : this(pName, false)
        {
        }

        internal GameObject(string pName, bool pIsAsset)
        {
            name = pName;
            m_isAsset = pIsAsset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!pIsAsset)
            {
                Engine.Register(this);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool active
        {
            get { return m_active; }
            // Changing active sends nothing here, whereas Unity sends OnEnable or OnDisable to the
            // behaviours, and Awake on first activation.
            set { m_active = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.parent;
                return m_active && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type pType)
        {
            // What [RequireComponent] asks for comes first.
            foreach (RequireComponent require in pType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = Engine.CreateComponent(pType, this);
            // Only Awake is sent here, whereas Unity also sends OnEnable when the behaviour is
            // enabled and the object is active.
            Engine.Awake(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type pType)
        {
            foreach (Component c in m_components)
            {
                if (pType.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive) where T : Component
        {
            List<T> found = new List<T>();
            collect(this, pIncludeInactive, found);
            return found.ToArray();
        }

        private static void collect<T>(GameObject pObject, bool pIncludeInactive, List<T> pFound) where T : Component
        {
            if (!pIncludeInactive && !pObject.m_active)
            {
                return;
            }
            foreach (Component c in pObject.m_components)
            {
                T t = c as T;
                if (t != null && !c.m_destroyed)
                {
                    pFound.Add(t);
                }
            }
            foreach (Transform child in pObject.m_transform.m_children)
            {
                collect(child.gameObject, pIncludeInactive, pFound);
            }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public static GameObject Find(string pName)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                // Only an exact name matches, whereas Unity's Find also takes a path such as
                // parent/child.
                if (go.name == pName && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string pTag)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                // A tag that is not defined gives null here, unlike Unity, which throws.
                if (go.tag == pTag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public void SendMessage(string pMethodName)
        {
            SendMessage(pMethodName, null);
        }

        public void SendMessage(string pMethodName, object pValue)
        {
            foreach (Component c in m_components.ToArray())
            {
                // A message with no receiver is dropped silently, whereas Unity by default logs an
                // error for it.
                Engine.Send(c, pMethodName, pValue);
            }
        }

        public void SendMessageUpwards(string pMethodName)
        {
            SendMessageUpwards(pMethodName, null);
        }

        public void SendMessageUpwards(string pMethodName, object pValue)
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                t.gameObject.SendMessage(pMethodName, pValue);
            }
        }
    }
}
