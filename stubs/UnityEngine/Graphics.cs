// Stands in for the Unity engine: rendering, audio, animation and physics objects, blank placeholders that keep their state.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Texture : Object { }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public partial class Texture2D : Texture
    {
        internal Texture2D() { }

        /// <summary>
        /// Size, format and mipmap flag are dropped, while Unity makes a texture of that size and
        /// format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

        /// <summary>
        /// Reads nothing, while Unity copies pixels from the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        public void Apply() { }

        // A blank texture: an empty image.
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// Never null: any name gives a new shader carrying that name, while Unity returns null for
        /// a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    // A blank material that keeps the properties set on it.
    public partial class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Properties[propertyName] = matrix; }
        public void SetVector(string propertyName, Vector4 vector) { m_Properties[propertyName] = vector; }
        public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { m_Properties[propertyName] = texture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Properties[propertyName + "_Offset"] = offset; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Properties.Clear();
            foreach (var pair in mat.m_Properties) m_Properties[pair.Key] = pair.Value;
            m_Keywords.Clear();
            m_Keywords.UnionWith(mat.m_Keywords);
            mainTexture = mat.mainTexture;
            color = mat.color;
        }
    }

    public partial class AudioClip : Object { }

    // No sound is made: the source only keeps its state.
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 1f;

        // Nothing is rendered, so no camera is ever rendering.
        public static Camera current { get { return null; } }

        /// <summary>
        /// Identity whatever the transform, while Unity derives this matrix from the camera's
        /// position and rotation.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.identity; } }

        // No physics here: a ray hits nothing, so it carries nothing.
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }

        // An orthographic camera: the screen's height spans twice orthographicSize.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 local = new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public partial class AudioListener : Behaviour { }

    public partial class Renderer : Component
    {
        public bool enabled = true;
    }

    public partial class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Never hits and leaves hitInfo empty, while Unity tests the ray against the collider.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public partial struct Ray { }

    public partial struct RaycastHit { }

    public enum WrapMode
    {
        Once = 1,
    }

    public partial class AnimationClip : Object
    {
        public float length;
    }

    public partial class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float normalizedTime;
    }

    // A blank animation: it keeps its clips' states and plays nothing.
    public partial class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        // a blank clip of no length, as a prefab's animation has one
        public AnimationClip clip = new AnimationClip();
        public WrapMode wrapMode;

        public bool isPlaying { get { return false; } }

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name gets a new state added to the list, so this never returns null,
                // while Unity returns null for a name with no clip.
                AnimationState s = m_States.Find(x => x.name == name);
                if (s == null)
                {
                    s = new AnimationState { name = name };
                    m_States.Add(s);
                }
                return s;
            }
        }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

        public bool Play() { return clip != null; }

        /// <summary>
        /// True for every name, through the indexer above, while Unity returns false when there is
        /// no such animation.
        /// </summary>
        public bool Play(string animation) { return this[animation] != null; }
    }

    public partial class Animator : Behaviour { }

    public partial struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public partial class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Hermite interpolation between the keys, clamped at both ends.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                    + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return last.value;
        }
    }

    public partial struct Particle
    {
        public Vector3 position;
        public float energy, startEnergy;
    }

    // A blank emitter: it emits nothing, so it has no particles.
    public partial class ParticleEmitter : Component
    {
        public bool emit = true;
        public bool useWorldSpace;
        public Particle[] particles = new Particle[0];
    }

    public partial class ParticleRenderer : Renderer
    {
        public Material[] materials = new Material[0];
    }

    public static partial class Physics
    {
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
    }

    public partial struct LayerMask
    {
        // No physics here: every layer name is the default layer.
        public static int NameToLayer(string layerName) { return 0; }
    }
}
