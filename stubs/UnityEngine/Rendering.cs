// Stand-in for Unity's engine (UnityEngine and UnityEngine.Rendering): renderers, materials,
// shaders, textures, meshes, lights, LOD groups and the render settings. Nothing is drawn: they
// keep only the state that the scripts read back. Missing art is a blank asset with a name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// Not constructible by scripts here, unlike Unity's public Texture2D constructors.
        /// </summary>
        internal Texture2D() { }
    }

    public sealed class RenderTexture : Texture
    {
        internal RenderTexture() { }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<int, Texture> s_GlobalTextures = new Dictionary<int, Texture>();

        /// <summary>A property's id: the same for the same name within a run, as in Unity.</summary>
        static readonly List<string> s_Names = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) { s_Names.Add(name); s_Ids[name] = id = s_Names.Count; }
            return id;
        }
        internal static string PropertyName(int nameID) => nameID >= 1 && nameID <= s_Names.Count ? s_Names[nameID - 1] : "";
        public static void SetGlobalTexture(string name, Texture value) => SetGlobalTexture(PropertyToID(name), value);
        public static void SetGlobalTexture(int nameID, Texture value) => s_GlobalTextures[nameID] = value;
    }

    /// <summary>Holds the values set on it by property name; an unset property reads as zero.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value;
        }
        internal Material() { }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST", Vector2.one); set => m_Values["_MainTex_ST"] = value; }

        T Get<T>(string key, T fallback) => m_Values.TryGetValue(key, out var v) && v is T t ? t : fallback;
        /// <summary>
        /// True only for names that have been given a value on this material. Unity checks the
        /// shader's declared properties, so a property the shader has but that was never set reads
        /// false here and true in Unity.
        /// </summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(name);
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => Get(name, new Color(0f, 0f, 0f, 0f));
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => m_Values[name + "_Offset"] = value;
        public void SetTextureOffset(int nameID, Vector2 value) => SetTextureOffset(Shader.PropertyName(nameID), value);
        Vector2 GetTextureOffset(string name) => Get(name + "_Offset", Vector2.zero);
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// The getter hands back the stored array itself. Unity's vertices and normals return a
        /// fresh copy on each read, so editing the returned array changes the mesh here without
        /// assigning it back.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    /// <summary>A renderer that a scene or prefab holds has its material: a blank one named after
    /// its object. material and materials give this renderer's own copies, as in Unity.</summary>
    public class Renderer : Component
    {
        Material[] m_Shared;
        int m_InstancedBy;   // the instance id of the renderer whose own copies m_Shared holds; a clone's differs
        bool Instanced { get => m_InstancedBy == GetInstanceID(); set => m_InstancedBy = value ? GetInstanceID() : 0; }

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

        Material[] Shared => m_Shared ??= new[] { new Material { name = name } };

        public Material sharedMaterial
        {
            get => Shared.Length > 0 ? Shared[0] : null;
            set { m_Shared = new[] { value }; Instanced = false; }
        }
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { m_Shared = new[] { value }; Instanced = true; }
        }
        public Material[] materials
        {
            get
            {
                if (!Instanced)
                {
                    m_Shared = Shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    Instanced = true;
                }
                return (Material[])m_Shared.Clone();
            }
            set { m_Shared = (Material[])value.Clone(); Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }
        /// <summary>Nothing is skinned here: the mesh stays as it is.</summary>
        public void BakeMesh(Mesh mesh) { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh mesh { get => m_Mesh ??= new Mesh { name = name }; set => m_Mesh = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length)); m_Positions = p; }
        }
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
    }

    public sealed class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 10f;
        public float aspectRatio { get; set; } = 1f;
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class LightProbes : Object { }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes { get; set; }
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public sealed class LODGroup : Component
    {
        LOD[] m_LODs = new LOD[0];
        public int lodCount => m_LODs.Length;
        /// <summary>A copy, as in Unity: changing it changes nothing until SetLODs.</summary>
        public LOD[] GetLODs() => m_LODs.Select(l => new LOD(l.screenRelativeTransitionHeight, (Renderer[])l.renderers?.Clone())).ToArray();
        public void SetLODs(LOD[] lods) => m_LODs = lods.Select(l => new LOD(l.screenRelativeTransitionHeight, (Renderer[])l.renderers?.Clone())).ToArray();
    }

    public static class Graphics
    {
        /// <summary>Draws nothing.</summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class GeometryUtility
    {
        /// <summary>True unless the box lies wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                Vector3 n = p.normal, e = bounds.extents;
                float r = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (p.GetDistanceToPoint(bounds.center) < -r) return false;
            }
            return true;
        }
    }

    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

    /// <summary>Kept for the run: nothing is drawn, so the quality level and the shadows change nothing else.</summary>
    public static class QualitySettings
    {
        internal static int s_Level = 1;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static float shadowDistance { get; set; } = 150f;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed name. Unity reports the device's actual model.
        /// </summary>
        public static string deviceModel => "Stand-in Player";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
