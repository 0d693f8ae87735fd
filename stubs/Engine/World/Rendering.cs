// Stand-in for the Unity engine: camera projection and the kept state of renderers, materials, lights, particles, fog and text meshes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Unity also has TwoSided and ShadowsOnly.
    /// </summary>
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public sealed class Camera : Behaviour
    {
        public float fieldOfView, depth;
        public Color backgroundColor;
        static readonly List<Camera> all = new List<Camera>();
        void OnEnable() => Physics.Track(all, this, true);
        void OnDisable() => Physics.Track(all, this, false);
        // First enabled camera on an active object tagged MainCamera.
        public static Camera main => all.Find(c => c != null && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
        float Focal => 0.5f * Screen.height / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z, f = Focal / z;
            return new Vector3(0.5f * Screen.width + l.x * f, 0.5f * Screen.height + l.y * f, l.z);
        }
        /// <summary>
        /// The ray starts at the camera's position, not on the near clip plane as Unity's does.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position, transform.rotation * new Vector3(pos.x - 0.5f * Screen.width, pos.y - 0.5f * Screen.height, Focal));
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity, shadowStrength;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; floats = new Dictionary<string, float>(source.floats); }
        /// <summary>
        /// Values are stored but there is no GetFloat to read them, unlike Unity.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true, receiveShadows;
        public ShadowCastingMode shadowCastingMode;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; instanced = false; }
        }
        // Reading material(s) gives this renderer its own copies, like Unity.
        public Material material { get { Instance(); return sharedMaterials[0]; } }
        public Material[] materials { get { Instance(); return (Material[])sharedMaterials.Clone(); } }
        void Instance()
        {
            if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
            if (instanced) return;
            for (int i = 0; i < sharedMaterials.Length; i++)
            {
                Material m = sharedMaterials[i];
                sharedMaterials[i] = m == null ? new Material { name = "Default-Material (Instance)" } : new Material(m) { name = m.name + " (Instance)" };
            }
            instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh returns the shared mesh itself here, while Unity gives the filter its own
        /// copy.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    /// <summary>
    /// Only ExponentialSquared exists; Unity also has Linear and Exponential.
    /// </summary>
    public enum FogMode { ExponentialSquared }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity;
        public static FogMode fogMode;
        public static Material skybox;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale, velocityScale;
    }

    // Particles are not simulated: the system keeps its settings and reports playing until its duration plus lifetime ends (never when looping).
    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake = true, loop = true;
        public float duration, startSpeed, startSize, startLifetime;
        public Color startColor = Color.white;
        public MinMaxCurve emissionRate;
        public bool colorOverLifetimeEnabled, sizeOverLifetimeEnabled;
        [NonSerialized] bool playing;
        [NonSerialized] float age;
        public bool isPlaying => playing;
        public EmissionModule emission => new EmissionModule { ps = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { ps = this };
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule { ps = this };
        ParticleSystem[] Systems(bool children) => children ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) if (!p.playing) { p.playing = true; p.age = 0; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) p.playing = false; }
        public void Clear() { }
        void OnEnable() { if (playOnAwake) { playing = true; age = 0; } }
        void OnDisable() => playing = false;
        void Update()
        {
            if (!playing || loop) return;
            age += Time.deltaTime;
            if (age >= duration + startLifetime) playing = false;
        }

        [Serializable]
        public struct MinMaxCurve { public float constantMin, constantMax; }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rate { get => ps.emissionRate; set => ps.emissionRate = value; }
        }
        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.colorOverLifetimeEnabled; set => ps.colorOverLifetimeEnabled = value; }
        }
        public struct SizeOverLifetimeModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.sizeOverLifetimeEnabled; set => ps.sizeOverLifetimeEnabled = value; }
        }
    }
}
