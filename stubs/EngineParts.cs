// Plain stand-in for the Unity engine's built-in components and services (physics, rendering,
// camera, input, time, levels, PlayerPrefs, audio, Debug); not the real engine. Nothing is drawn
// and no sound is made: the speaker prints the clip it plays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders reduce to axis-aligned boxes that Physics tests by slab intersection. Rigidbody
    /// steps gravity and spin by a given time step. Camera maps orthographically between the world
    /// and a fixed 640 by 1136 screen. Input, Time and Application expose values with internal
    /// setters for Engine to fill in, and PlayerPrefs loads its file on first use.
    /// </summary>
    public enum ForceMode { Impulse }
    public enum TextureWrapMode { Clamp }
    public enum FilterMode { Bilinear }
    public enum TouchPhase { Began, Moved, Ended }

    public class Collider : Component
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    /// <summary>An axis-aligned box from the transform's position and scale; rotation is ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        const float maxAngularVelocity = 7f;

        public bool isKinematic;
        internal Vector3 velocity;
        internal Vector3 angularVelocity;

        /// <summary>An impulse about the body's own axes, with unit inertia.</summary>
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            angularVelocity = angularVelocity + transform.rotation * new Vector3(x, y, z);
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
        }

        internal void Step(float dt)
        {
            velocity = velocity + new Vector3(0f, -9.81f, 0f) * dt;
            transform.position = transform.position + velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * 180f / Mathf.PI, angularVelocity) * transform.rotation;
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        /// <summary>The nearest collider in the mask along the ray, skipping boxes that hold its origin.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in Engine.LiveComponents<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float distance;
                if (Intersect(ray, collider.bounds, out distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo.collider = collider;
                    hitInfo.distance = distance;
                    found = true;
                }
            }
            return found;
        }

        static bool Intersect(Ray ray, Bounds box, out float distance)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { box.min.x, box.min.y, box.min.z };
            float[] max = { box.max.x, box.max.y, box.max.z };
            float near = 0f, far = float.MaxValue;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] >= min[i] && o[i] <= max[i];
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return !inside && near <= far;
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
        }
    }

    public class Material
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        public Vector2 mainTextureOffset;

        internal Material Copy() { return (Material)MemberwiseClone(); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Each renderer starts with its own new Material, and reading this field never copies it;
        /// Unity's material property makes a per-renderer copy of the shared material when first
        /// read.
        /// </summary>
        public Material material = new Material();
        [NonSerialized] internal bool isVisible;
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Art is a blank placeholder: a mesh holds nothing.</summary>
    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public int anisoLevel { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the image's size from its PNG header; the pixels are not decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            // Data without the PNG signature letters, JPG included, gives false here, while
            // Unity's LoadImage also reads JPG; width and height are read big-endian from bytes 16
            // to 23.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    /// <summary>An orthographic camera; the main one is the active camera tagged MainCamera.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;

        public static Camera main { get { return Engine.LiveComponents<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = transform.position
                + transform.right * ((position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect)
                + transform.up * ((position.y / Screen.height - 0.5f) * 2f * orthographicSize);
            return new Ray(origin, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width, (local.y / (2f * orthographicSize) + 0.5f) * Screen.height, local.z);
        }

        internal bool InView(Vector3 position)
        {
            Vector3 point = WorldToScreenPoint(position);
            return point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height;
        }
    }

    /// <summary>A phone's portrait screen.</summary>
    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Holds what the host put in for the current frame; there is no mouse.</summary>
    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];

        /// <summary>
        /// Every axis reads 0 here, while Unity returns the axis value and throws for a name that
        /// is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at Unity's default of 0.02 seconds, which Unity lets scripts change.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }
    }

    /// <summary>Saved to a key=value file on every set; Engine.PlayerPrefsPath says where.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (File.Exists(Engine.PlayerPrefsPath))
            {
                foreach (string line in File.ReadAllLines(Engine.PlayerPrefsPath))
                {
                    int split = line.IndexOf('=');
                    if (split > 0) values[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }

        static string Get(string key)
        {
            if (values == null) Load();
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        static void Set(string key, string value)
        {
            if (values == null) Load();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Engine.PlayerPrefsPath)));
            File.WriteAllLines(Engine.PlayerPrefsPath, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    /// <summary>Sound is a blank placeholder of a given length.</summary>
    public class AudioClip : Object
    {
        internal float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays in scaled time at its pitch; the speaker prints the clip's name.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake;
        [NonSerialized] internal float playedTime = -1f;
        [NonSerialized] bool heard;

        public bool isPlaying { get { return playedTime >= 0f; } }

        public void Play()
        {
            playedTime = 0f;
            heard = false;
        }

        /// <summary>The speaker: a playing source is printed once, when first mixed with AudioListener.volume above 0.</summary>
        internal void Mix()
        {
            if (!isPlaying || heard || AudioListener.volume <= 0f) return;
            heard = true;
            Debug.Log("[sound] " + (clip == null ? "no clip" : clip.name));
        }

        internal void Stop() { playedTime = -1f; }

        /// <summary>
        /// A clip that does not loop stops once its pitch-weighted played time reaches its length;
        /// Unity's audio playback does not follow Time.timeScale.
        /// </summary>
        internal void Advance(float dt)
        {
            if (!isPlaying || clip == null) return;
            playedTime += dt * pitch;
            if (!loop && playedTime >= clip.length) Stop();
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }
}
