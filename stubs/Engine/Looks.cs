// Stand-in for Unity's rendering, particles, animation and sound components (nothing is drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] List<string> m_IntKeys = new List<string>();
        [SerializeField] List<int> m_IntValues = new List<int>();
        public Material(string name)
        {
            this.name = name;
        }
        public Material(Material source)
        {
            name = source.name;
            m_IntKeys.AddRange(source.m_IntKeys);
            m_IntValues.AddRange(source.m_IntValues);
        }
        public void SetInt(string key, int value)
        {
            int i = m_IntKeys.IndexOf(key);
            if (i < 0)
            {
                m_IntKeys.Add(key);
                m_IntValues.Add(value);
            }
            else
            {
                m_IntValues[i] = value;
            }
        }
    }

    public class Mesh : Object { }
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;
        public Material material
        {
            get
            {
                if (instance == null || instance.destroyed)
                    instance = sharedMaterial == null ? new Material("Default-Material (Instance)") : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                return instance;
            }
            set
            {
                sharedMaterial = value;
                instance = null;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public bool emitting;
    }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        [System.NonSerialized] bool playing;
        public bool isPlaying => playing;
        /// <summary>
        /// Play only sets a flag that nothing here clears, so isPlaying stays true after the call;
        /// in Unity a system that does not loop stops by itself once its particles are gone. No
        /// particles are emitted here.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            playing = true;
            if (withChildren)
            {
                foreach (var p in GetComponentsInChildren<ParticleSystem>())
                {
                    p.playing = true;
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) => ints[name] = value;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        [System.NonSerialized] float startTime = -1;
        public bool isPlaying => enabled && startTime >= 0 && clip != null && Time.time - startTime < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
        public void Play()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                startTime = Time.time;
            }
        }
        public void Stop() => startTime = -1;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted, and true is always returned; in Unity, SetFloat returns false when
        /// the mixer has no exposed parameter with that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { NotEqual = 6 }
    public class VolumeProfile : Object { }
    public class Volume : Behaviour
    {
        public VolumeProfile sharedProfile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : Object { }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    // The scripts import this namespace but use none of its types; it only has to exist.
    static class NamespaceMarker { }
}
