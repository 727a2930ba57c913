// Stand-in of the Unity engine: Engine is the host's side of the stand-in (not Unity API). It takes
// the host's scene builder, loads levels, runs frames (start, physics, Update, OnGUI, destroys,
// level load), takes the host's input, turns built objects into prefabs, and holds the frame's
// screen list and the log.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags ANY_INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static List<GameObject> s_objects = new List<GameObject>();
        private static List<Object> s_pendingDestroys = new List<Object>();
        private static List<KeyValuePair<Object, float>> s_timedDestroys = new List<KeyValuePair<Object, float>>();
        private static Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        private static Action<int> s_sceneBuilder;
        private static int s_levelToLoad = -1;

        // What OnGUI and the gizmos drew in the last frame.
        public static readonly List<GUIRecord> ScreenList = new List<GUIRecord>();
        public static readonly List<string> Log = new List<string>();
        public static event Action<string> LogWritten;

        public static void SetSceneBuilder(Action<int> pBuilder)
        {
            s_sceneBuilder = pBuilder;
        }

        // Loads level n at once (the host's start); scripts use Application.LoadLevel.
        public static void LoadLevel(int pLevel)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null && !go.m_keepOnLoad)
                {
                    destroyNow(go);
                }
            }
            Application.s_loadedLevel = pLevel;
            Time.s_levelLoadTime = Time.time;
            if (s_sceneBuilder != null)
            {
                s_sceneBuilder(pLevel);
            }
            foreach (Component c in sceneBehaviours())
            {
                Send(c, "OnLevelWasLoaded", pLevel);
            }
        }

        public static void RunFrames(int pCount)
        {
            for (int i = 0; i < pCount; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            RunFrame(Time.FRAME_TIME);
        }

        // A frame that took pSeconds of real time, as on a slow machine.
        public static void RunFrame(float pSeconds)
        {
            Time.beginFrame(pSeconds);
            Input.beginFrame();

            startNew();
            Physics.step(Time.deltaTime);
            startNew(); // also those made during physics, before their first Update
            foreach (Behaviour b in sceneBehaviours())
            {
                if (isLive(b) && b.m_started)
                {
                    Send(b, "Update", null);
                }
            }

            ScreenList.Clear();
            foreach (Behaviour b in sceneBehaviours())
            {
                // Each live behaviour with OnGUI gets exactly one call per frame here. Unity calls
                // OnGUI several times a frame, at least once for layout and once for repaint. Code
                // that counts its OnGUI calls, or changes state inside them, behaves differently
                // here.
                if (isLive(b) && findMessage(b.GetType(), "OnGUI") != null)
                {
                    GUI.beginCall();
                    Send(b, "OnGUI", null);
                }
            }
            Input.endFrame();

            for (int i = s_timedDestroys.Count - 1; i >= 0; i--)
            {
                if (s_timedDestroys[i].Value <= Time.time)
                {
                    s_pendingDestroys.Add(s_timedDestroys[i].Key);
                    s_timedDestroys.RemoveAt(i);
                }
            }
            processDestroys();

            if (s_levelToLoad >= 0)
            {
                int level = s_levelToLoad;
                s_levelToLoad = -1;
                LoadLevel(level);
            }
        }

        public static void MouseMove(float pX, float pY)
        {
            Input.s_mouse = new Vector2(pX, pY);
        }

        // A click at a GUI point (top-left origin), answered in the next frame's OnGUI.
        public static void Click(float pX, float pY)
        {
            MouseMove(pX, pY);
            Input.s_clickPending = true;
        }

        // Scrolls the scroll view under the mouse by pDelta points in the next frame.
        public static void Wheel(float pDelta)
        {
            Input.s_wheelPending += pDelta;
        }

        public static void KeyDown(KeyCode pKey)
        {
            Input.queue(pKey, true);
        }

        public static void KeyUp(KeyCode pKey)
        {
            Input.queue(pKey, false);
        }

        // Takes an object the host built out of the scene, as the editor keeps a prefab.
        public static GameObject MakePrefab(GameObject pObject)
        {
            foreach (Transform t in pObject.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.m_isAsset = true;
                s_objects.Remove(t.gameObject);
            }
            return pObject;
        }

        // Clears everything for the next test.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            s_objects.Clear();
            s_pendingDestroys.Clear();
            s_timedDestroys.Clear();
            s_sceneBuilder = null;
            s_levelToLoad = -1;
            ScreenList.Clear();
            Log.Clear();
            LogWritten = null;
            Time.reset();
            Input.reset();
            Application.s_loadedLevel = 0;
            Resources.reset();
            Physics.reset();
            QualitySettings.currentLevel = QualityLevel.Fantastic;
            AudioListener.volume = 1f;
            RenderSettings.fog = false;
        }

        internal static void WriteLog(string pLine)
        {
            Log.Add(pLine);
            if (LogWritten != null)
            {
                LogWritten(pLine);
            }
        }

        internal static void RequestLoad(int pLevel)
        {
            s_levelToLoad = pLevel;
        }

        internal static void Register(GameObject pObject)
        {
            s_objects.Add(pObject);
        }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> live = new List<GameObject>();
            foreach (GameObject go in s_objects)
            {
                if (!go.m_destroyed)
                {
                    live.Add(go);
                }
            }
            return live;
        }

        private static List<Behaviour> sceneBehaviours()
        {
            List<Behaviour> found = new List<Behaviour>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.m_components)
                {
                    if (c is MonoBehaviour)
                    {
                        found.Add((Behaviour)c);
                    }
                }
            }
            return found;
        }

        private static bool isLive(Behaviour pBehaviour)
        {
            for (Transform t = pBehaviour.transform; t != null; t = t.parent)
            {
                if (t.gameObject.m_destroyPending)
                {
                    return false;
                }
            }
            return !pBehaviour.m_destroyed && !pBehaviour.m_destroyPending && pBehaviour.enabled && pBehaviour.gameObject.activeInHierarchy;
        }

        // Start runs once before the first Update of each enabled behaviour.
        private static void startNew()
        {
            bool started = true;
            while (started)
            {
                started = false;
                foreach (Behaviour b in sceneBehaviours())
                {
                    if (!b.m_started && isLive(b))
                    {
                        b.m_started = true;
                        Send(b, "Start", null);
                        started = true;
                    }
                }
            }
        }

        internal static Component CreateComponent(Type pType, GameObject pObject)
        {
            Component component = (Component)Activator.CreateInstance(pType, true);
            component.m_gameObject = pObject;
            pObject.m_components.Add(component);
            return component;
        }

        internal static void Awake(Component pComponent)
        {
            GameObject go = pComponent.gameObject;
            if (pComponent is MonoBehaviour && !go.m_isAsset && go.activeInHierarchy)
            {
                Send(pComponent, "Awake", null);
            }
        }

        // Calls the named method, private or inherited, if the component's class has one.
        internal static void Send(Component pComponent, string pMethodName, object pValue)
        {
            MethodInfo method = findMessage(pComponent.GetType(), pMethodName);
            if (method == null || pComponent.m_destroyed)
            {
                return;
            }
            try
            {
                method.Invoke(pComponent, method.GetParameters().Length == 0 ? null : new object[] { pValue });
            }
            catch (TargetInvocationException e)
            {
                WriteLog("Exception: " + e.InnerException);
            }
        }

        private static MethodInfo findMessage(Type pType, string pMethodName)
        {
            string key = pType.FullName + ":" + pMethodName;
            MethodInfo found;
            if (s_messages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = pType; found == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(ANY_INSTANCE))
                {
                    if (m.Name == pMethodName && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_messages[key] = found;
            return found;
        }

        internal static void Destroy(Object pObject, float pDelay)
        {
            if (pObject == null)
            {
                return;
            }
            if (pDelay > 0f)
            {
                s_timedDestroys.Add(new KeyValuePair<Object, float>(pObject, Time.time + pDelay));
            }
            else
            {
                // Gone at the end of the frame; no more frame messages until then.
                pObject.m_destroyPending = true;
                s_pendingDestroys.Add(pObject);
            }
        }

        private static void processDestroys()
        {
            while (s_pendingDestroys.Count > 0)
            {
                Object target = s_pendingDestroys[0];
                s_pendingDestroys.RemoveAt(0);
                if (target == null)
                {
                    continue;
                }
                GameObject go = target as GameObject;
                Component component = target as Component;
                if (go != null)
                {
                    destroyNow(go);
                }
                else if (component != null && !(component is Transform))
                {
                    destroyComponent(component);
                    component.gameObject.m_components.Remove(component);
                }
                else if (component == null)
                {
                    target.m_destroyed = true;
                }
            }
        }

        private static void destroyNow(GameObject pObject)
        {
            foreach (Transform child in pObject.transform.m_children.ToArray())
            {
                destroyNow(child.gameObject);
            }
            foreach (Component c in pObject.m_components.ToArray())
            {
                destroyComponent(c);
            }
            pObject.transform.detach();
            pObject.m_destroyed = true;
            s_objects.Remove(pObject);
        }

        private static void destroyComponent(Component pComponent)
        {
            Behaviour behaviour = pComponent as Behaviour;
            if (behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Send(behaviour, "OnDisable", null);
            }
            Send(pComponent, "OnDestroy", null);
            pComponent.m_destroyed = true;
        }

        // Clones a GameObject with its children and components; references into the copied tree
        // are pointed at the copies. Scripts keep their public fields, engine parts all of theirs.
        internal static GameObject Instantiate(GameObject pOriginal, Vector3 pPosition, Quaternion pRotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject clone = cloneTree(pOriginal, null, map, sources);
            foreach (Component source in sources)
            {
                Component copy = (Component)map[source];
                copyFields(source, copy, map);
                copy.OnCloned();
            }
            clone.name = pOriginal.name + "(Clone)";
            clone.transform.position = pPosition;
            clone.transform.rotation = pRotation;
            foreach (Component c in clone.GetComponentsInChildren<Component>(true))
            {
                // Only Awake is sent to the clone's components here, whereas Unity also sends
                // OnEnable to each enabled behaviour of an active clone right after its Awake.
                Awake(c);
            }
            return clone;
        }

        private static GameObject cloneTree(GameObject pSource, Transform pParent, Dictionary<Object, Object> pMap, List<Component> pSources)
        {
            GameObject copy = new GameObject(pSource.name);
            copy.tag = pSource.tag;
            copy.layer = pSource.layer;
            copy.active = pSource.active;
            pMap[pSource] = copy;
            pMap[pSource.transform] = copy.transform;
            if (pParent != null)
            {
                copy.transform.setParentLocal(pParent);
            }
            copy.transform.localPosition = pSource.transform.localPosition;
            copy.transform.localRotation = pSource.transform.localRotation;
            copy.transform.localScale = pSource.transform.localScale;
            foreach (Component c in pSource.m_components)
            {
                if (!(c is Transform) && !c.m_destroyed)
                {
                    pMap[c] = CreateComponent(c.GetType(), copy);
                    pSources.Add(c);
                }
            }
            foreach (Transform child in pSource.transform.m_children)
            {
                cloneTree(child.gameObject, copy.transform, pMap, pSources);
            }
            return copy;
        }

        private static void copyFields(Component pSource, Component pCopy, Dictionary<Object, Object> pMap)
        {
            for (Type t = pSource.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(ANY_INSTANCE))
                {
                    // A script field is copied only when it is public and not NonSerialized. Unity
                    // also copies private fields marked SerializeField, so such a field keeps its
                    // default value in a clone here.
                    if (f.IsStatic || (!engineType && (!f.IsPublic || f.IsNotSerialized)))
                    {
                        continue;
                    }
                    f.SetValue(pCopy, remap(f.GetValue(pSource), pMap));
                }
            }
        }

        private static object remap(object pValue, Dictionary<Object, Object> pMap)
        {
            Object obj = pValue as Object;
            Object mapped;
            if (!ReferenceEquals(obj, null) && pMap.TryGetValue(obj, out mapped))
            {
                return mapped;
            }
            Array array = pValue as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(remap(array.GetValue(i), pMap), i);
                }
                return copy;
            }
            return pValue;
        }
    }
}
