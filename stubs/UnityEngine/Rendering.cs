// Placeholders for what Unity draws and plays: renderers, materials, trails, lights, text meshes,
// particles, cameras and sound. Nothing is drawn or heard; the state the scripts read is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> textureScale = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> textureOffset = new Dictionary<string, Vector2>();

        public Material(string name, params string[] colorProperties)
        {
            this.name = name;
            foreach (var p in colorProperties) colors[p] = Color.white;
        }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.textureScale) textureScale[kv.Key] = kv.Value;
            foreach (var kv in source.textureOffset) textureOffset[kv.Key] = kv.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public bool HasProperty(string property) => colors.ContainsKey(property);
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.black;
        public void SetColor(string property, Color c) => colors[property] = c;
        public void SetTextureScale(string property, Vector2 v) => textureScale[property] = v;
        public void SetTextureOffset(string property, Vector2 v) => textureOffset[property] = v;
        public Vector2 GetTextureScale(string property) => textureScale.TryGetValue(property, out var v) ? v : new Vector2(1, 1);
        public Vector2 GetTextureOffset(string property) => textureOffset.TryGetValue(property, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool ownMaterial;

        // Stands for "on screen": drawn and active.
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        // The first read gives this renderer its own copy, so changes stay with it.
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        /// <summary>
        /// The getter and setter both hand over the sharedMaterials array itself, with no copies.
        /// Unity's materials getter instead gives this renderer its own copy of each material, so
        /// here a change made through this array reaches every renderer that shares those
        /// materials.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] public AudioClip lastPlayed;
        public void PlayOneShot(AudioClip clip) { if (clip != null) lastPlayed = clip; }
    }

    public class AudioListener : Behaviour { }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float lifetime;
        }

        public int maxParticles = 10;
        public float startSpeed = 1;
        public float startLifetime = 5;
        public bool enableEmission = true;
        [NonSerialized] readonly List<Particle> particles = new List<Particle>();
        [NonSerialized] bool emitted;

        public int particleCount => particles.Count;
        public int GetParticles(Particle[] into)
        {
            int n = Math.Min(into.Length, particles.Count);
            for (int i = 0; i < n; i++) into[i] = particles[i];
            return n;
        }
        public void SetParticles(Particle[] from, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < from.Length; i++) particles.Add(from[i]);
        }

        // Emits all its particles on its first step, then moves them and drops the expired ones.
        internal void Simulate()
        {
            // Unity spreads emission over time at the system's emission rate. It does not put out
            // maxParticles at once on the first step, as this stub does.
            if (!emitted && enableEmission)
            {
                emitted = true;
                for (int i = 0; i < maxParticles; i++)
                    particles.Add(new Particle
                    {
                        position = transform.position,
                        velocity = Random.insideUnitSphere * startSpeed,
                        lifetime = startLifetime
                    });
                return;
            }
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.lifetime -= Time.deltaTime;
                p.position += p.velocity * Time.deltaTime;
                if (p.lifetime <= 0) particles.RemoveAt(i);
                else particles[i] = p;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (var c in World.Live<Camera>()) if (c.CompareTag("MainCamera") && c.enabled) return c;
                return null;
            }
        }

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)Screen.width / Screen.height;

        // Perspective projection; points behind the camera come out mirrored with negative z.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = v.z;
            if (Math.Abs(z) < 1e-6f) z = 1e-6f;
            float sx = v.x / (z * TanHalf * Aspect), sy = v.y / (z * TanHalf);
            return new Vector3((sx + 1) * Screen.width / 2, (sy + 1) * Screen.height / 2, v.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float sx = s.x / Screen.width * 2 - 1, sy = s.y / Screen.height * 2 - 1;
            Vector3 d = new Vector3(sx * TanHalf * Aspect, sy * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }
}
