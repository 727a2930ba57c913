// Stand-in of the Unity engine: plain rendering parts. Nothing is drawn; they hold their values,
// and meshes are combined for real.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int pWidth, int pHeight)
        {
            m_width = pWidth;
            m_height = pHeight;
        }

        // Reads the size from PNG or JPEG data; false for anything else.
        public bool LoadImage(byte[] pData)
        {
            // Only the width and height are set and no pixels are kept, unlike Unity, whose
            // LoadImage also decodes the image data into the texture.
            if (pData.Length >= 24 && pData[0] == 0x89 && pData[1] == (byte)'P')
            {
                m_width = bigEndian(pData, 16, 4);
                m_height = bigEndian(pData, 20, 4);
                return true;
            }
            for (int i = 2; pData.Length > 1 && pData[0] == 0xFF && pData[1] == 0xD8 && i + 9 < pData.Length; i += 2 + bigEndian(pData, i + 2, 2))
            {
                byte marker = pData[i + 1];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    m_height = bigEndian(pData, i + 5, 2);
                    m_width = bigEndian(pData, i + 7, 2);
                    return true;
                }
            }
            return false;
        }

        private static int bigEndian(byte[] pData, int pStart, int pCount)
        {
            int value = 0;
            for (int i = 0; i < pCount; i++)
            {
                value = (value << 8) | pData[pStart + i];
            }
            return value;
        }
    }

    public class Shader : Object
    {
        private static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public static Shader Find(string pName)
        {
            Shader shader;
            // Any name gives a shader, made on first request and returned again after that, unlike
            // Unity, which returns null for a shader it cannot find.
            if (!s_shaders.TryGetValue(pName, out shader))
            {
                shader = new Shader();
                shader.name = pName;
                s_shaders[pName] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;

        public Material(Shader pShader)
        {
            shader = pShader;
            name = pShader == null ? string.Empty : pShader.name;
        }

        public Material(Material pSource)
        {
            shader = pSource.shader;
            color = pSource.color;
            name = pSource.name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material[] m_sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) };
        private Material[] m_materials;

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return m_sharedMaterials; }
            set
            {
                m_sharedMaterials = value;
                m_materials = null;
            }
        }

        // The renderer's own copies, made on first use.
        public Material[] materials
        {
            get
            {
                if (m_materials == null)
                {
                    m_materials = new Material[m_sharedMaterials.Length];
                    for (int i = 0; i < m_materials.Length; i++)
                    {
                        m_materials[i] = new Material(m_sharedMaterials[i]);
                    }
                    m_sharedMaterials = m_materials;
                }
                return m_materials;
            }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { sharedMaterial = value; }
        }

        internal override void OnCloned()
        {
            m_materials = null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        // Joins the meshes' vertices, each through its matrix.
        public void CombineMeshes(CombineInstance[] pCombine)
        {
            // Only vertex positions are joined, unlike Unity, which also carries over triangles,
            // normals, UVs and the other mesh data.
            List<Vector3> joined = new List<Vector3>();
            foreach (CombineInstance ci in pCombine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                foreach (Vector3 v in ci.mesh.vertices)
                {
                    joined.Add(ci.transform.MultiplyPoint(v));
                }
            }
            vertices = joined.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        private Mesh m_mesh;

        // The filter's own copy of the shared mesh, made on first use.
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null)
                {
                    m_mesh = new Mesh();
                    if (sharedMesh != null)
                    {
                        m_mesh.name = sharedMesh.name;
                        m_mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
                    }
                    sharedMesh = m_mesh;
                }
                return m_mesh;
            }
            set
            {
                m_mesh = value;
                sharedMesh = value;
            }
        }

        internal override void OnCloned()
        {
            m_mesh = null;
        }
    }

    public sealed class StaticBatchingUtility
    {
        // Bakes every rendered mesh under the root into one world-space mesh that they all share.
        public static void Combine(GameObject pStaticBatchRoot)
        {
            List<CombineInstance> parts = new List<CombineInstance>();
            List<MeshFilter> filters = new List<MeshFilter>();
            foreach (MeshFilter filter in pStaticBatchRoot.GetComponentsInChildren<MeshFilter>())
            {
                if (filter.sharedMesh != null && filter.GetComponent<MeshRenderer>() != null)
                {
                    CombineInstance ci = new CombineInstance();
                    ci.mesh = filter.sharedMesh;
                    ci.transform = filter.transform.localToWorldMatrix;
                    parts.Add(ci);
                    filters.Add(filter);
                }
            }
            Mesh batch = new Mesh();
            batch.name = "Combined Mesh (root: " + pStaticBatchRoot.name + ")";
            batch.CombineMeshes(parts.ToArray());
            foreach (MeshFilter filter in filters)
            {
                filter.sharedMesh = batch;
            }
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);
        public float farClipPlane = 1000f;

        public float far
        {
            get { return farClipPlane; }
            set { farClipPlane = value; }
        }

        // The enabled camera on the object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType(typeof(Camera)))
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        private bool m_playing;

        public bool isPlaying
        {
            get { return m_playing; }
        }

        public bool Play()
        {
            // Always returns true and only sets the flag, and isPlaying then stays true until
            // Stop; in Unity, Play returns false when there is no clip to play, and a clip that is
            // not looping stops by itself.
            m_playing = true;
            return true;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    // Holds its values; Emit adds a count between minEmission and maxEmission.
    public class ParticleEmitter : Component
    {
        public float minSize = 0.1f;
        public float maxSize = 0.1f;
        public float minEmission = 50f;
        public float maxEmission = 50f;
        public Vector3 worldVelocity = Vector3.zero;
        public Vector3 localVelocity = Vector3.zero;
        public Vector3 rndVelocity = Vector3.zero;
        private int m_particleCount;

        public int particleCount
        {
            get { return m_particleCount; }
        }

        public void Emit()
        {
            // The count only grows because no particle ever expires here, unlike Unity's legacy
            // emitter, which removes particles when their energy runs out.
            m_particleCount += Mathf.RoundToInt(Random.Range(minEmission, maxEmission));
        }
    }
}
