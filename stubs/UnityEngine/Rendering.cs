// Stand-in for UnityEngine rendering (Unity engine): cameras, lights, renderers, materials and textures keep their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        Matrix4x4? m_ProjectionMatrix;
        float? m_Aspect;

        /// <summary>
        /// Near and far planes are fixed at 0.3 and 1000, which are Unity's defaults. Unity cameras
        /// can change them through nearClipPlane and farClipPlane, which this stub does not have.
        /// </summary>
        const float near = 0.3f, far = 1000f;

        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask = -1;
        public float[] layerCullDistances = new float[32];
        public int targetDisplay;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;

        // the first enabled camera tagged "MainCamera"
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        // as Unity: the viewport's pixel width over height unless set
        public float aspect
        {
            get
            {
                if (m_Aspect.HasValue)
                {
                    return m_Aspect.Value;
                }
                float w = targetTexture != null ? targetTexture.width : Screen.width * rect.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height * rect.height;
                return h == 0f ? 1f : w / h;
            }
            set { m_Aspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_ProjectionMatrix.HasValue)
                {
                    return m_ProjectionMatrix.Value;
                }
                // The computed matrix is always perspective, and orthographicSize never enters it.
                // A Unity camera set to orthographic projection builds its matrix from
                // orthographicSize instead.
                float f = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                var m = new Matrix4x4();
                m.m00 = f / aspect;
                m.m11 = f;
                m.m22 = -(far + near) / (far - near);
                m.m23 = -2f * far * near / (far - near);
                m.m32 = -1f;
                return m;
            }
            set { m_ProjectionMatrix = value; }
        }

        public void ResetProjectionMatrix()
        {
            m_ProjectionMatrix = null;
        }

        public void ResetWorldToCameraMatrix()
        {
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }

        // perspective projection from the camera's pose, fieldOfView and aspect; z is the distance along the view direction
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            float halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * local.z;
            if (halfHeight == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public class ReflectionProbe : Behaviour
    {
        public int RenderProbe()
        {
            return 0;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Textures = new Dictionary<int, Texture>(source.m_Textures);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return m_Colors.TryGetValue(nameID, out Color c) ? c : default(Color); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }

        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_Floats.TryGetValue(nameID, out float f) ? f : 0f; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }

        public Texture GetTexture(string name) { return m_Textures.TryGetValue(Shader.PropertyToID(name), out Texture t) ? t : null; }
        public void SetTexture(string name, Texture value) { m_Textures[Shader.PropertyToID(name)] = value; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class RenderTexture : Texture
    {
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// This is a plain field, so reading it gives whatever was assigned. Unity's
        /// MeshFilter.mesh makes and returns this filter's own copy of the shared mesh on first
        /// read.
        /// </summary>
        public Mesh mesh;
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Bounds can be set freely here. In Unity, Sprite.bounds is read-only and is derived from
        /// the sprite itself.
        /// </summary>
        public Bounds bounds { get; set; }
    }

    // Renderer.material / materials give this renderer's own copies of the shared materials, made on first access, as Unity does.
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        readonly List<Material> m_Instances = new List<Material>();

        public bool enabled = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    Instance(i);
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        Material Instance(int index)
        {
            Material m = m_Materials[index];
            if (m != null && !m_Instances.Contains(m))
            {
                m = new Material(m);
                m.name += " (Instance)";
                m_Instances.Add(m);
                m_Materials[index] = m;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class GL
    {
        public static bool invertCulling;

        static GL()
        {
            StandIn.Host.WorldReset += () => { invertCulling = false; };
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        static Gizmos()
        {
            StandIn.Host.WorldReset += () => { color = Color.white; };
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static Color fogColor;
        public static float fogEndDistance;
        public static Material skybox;

        static RenderSettings()
        {
            StandIn.Host.WorldReset += Reset;
            Reset();
        }

        static void Reset()
        {
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogEndDistance = 300f;
            skybox = null;
        }
    }
}
