// A plain stand-in for the game engine's parts: animation, particles, sound, physics, camera,
// input, screen, saved settings and resources. Art is a blank placeholder with a name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AnimationState
    {
        public float speed = 1;
        public float length = 1;
        public float time;
        public string[] events = new string[0];
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        internal override void OnCloned()
        {
            states = states.ToDictionary(p => p.Key, p => new AnimationState { length = p.Value.length, events = p.Value.events });
            playing = null;
        }

        /// <summary>A clip plays for its length in seconds and then sends its events.</summary>
        public void AddClip(string clipName, float length, params string[] events) =>
            states[clipName] = new AnimationState { length = length, events = events };

        public AnimationState this[string clipName]
        {
            get
            {
                // An unknown clip name gets a new state of length 1 here, while Unity's indexer
                // gives null for a clip the component lacks.
                if (!states.TryGetValue(clipName, out var s)) states[clipName] = s = new AnimationState();
                return s;
            }
        }

        public bool isPlaying => playing != null;
        public bool IsPlaying(string clipName) => playing == clipName;

        // A clip that is already playing is not rewound.
        public bool Play(string clipName)
        {
            if (playing != clipName) this[clipName].time = 0;
            playing = clipName;
            Engine.Started.Add("animation " + name + " " + clipName);
            // Always true, even for a clip never added; Unity's Play returns false when the clip
            // cannot be played.
            return true;
        }

        public void Stop() { playing = null; }

        internal void Advance(float dt)
        {
            if (playing == null || !enabled) return;
            AnimationState s = this[playing];
            s.time += dt * s.speed;
            if (s.time < s.length) return;
            playing = null;
            foreach (string e in s.events) SendMessage(e);
        }
    }

    // Particles and sounds play for their length in game seconds.
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float startedAt = float.NegativeInfinity;
        public bool isPlaying => Time.time - startedAt < duration;
        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = float.NegativeInfinity; }
    }

    public class AudioSource : Behaviour
    {
        public float length = 1;
        float startedAt = float.NegativeInfinity;
        public bool isPlaying => Time.time - startedAt < length;
        public void Play()
        {
            startedAt = Time.time;
            Engine.Started.Add("sound " + name);
        }
        public void Stop() { startedAt = float.NegativeInfinity; }
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];
        internal override void OnCloned() { positions = (Vector3[])positions.Clone(); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Rigidbody : Component
    {
        /// <summary>Each force added, kept so that a jump can be read; nothing moves the body.</summary>
        public List<Vector3> Forces = new List<Vector3>();
        internal override void OnCloned() { Forces = new List<Vector3>(); }
        public void AddForce(Vector3 force) => Forces.Add(force);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
        public Color color = Color.white;
        readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        public Material(string name) { this.name = name; }
        public void SetTextureScale(string property, Vector2 scale) { textureScales[property] = scale; }
        public void SetTextureOffset(string property, Vector2 offset) { textureOffsets[property] = offset; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // Resources/<path>.txt beside the program.
        public static Object Load(string path)
        {
            // Only text files load, each as a TextAsset; Unity's Resources.Load finds assets of
            // any type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world box that holds the turned and scaled box.
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale, mid = t.TransformPoint(center);
            Quaternion rot = t.rotation;
            Vector3 half = Vector3.zero;
            foreach (var axis in new[] { Vector3.right * (size.x * scale.x / 2), Vector3.up * (size.y * scale.y / 2), Vector3.forward * (size.z * scale.z / 2) })
            {
                Vector3 a = rot * axis;
                half += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
            }
            min = mid - half;
            max = mid + half;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public BoxCollider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity);

        // The nearest active box that the ray enters from outside.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d.magnitude == 0) return false;
            float best = maxDistance;
            foreach (var box in Engine.Colliders)
            {
                // Layers are not looked at, so a box on layer 2 is hit too; Unity's default mask
                // leaves out the Ignore Raycast layer.
                if (!box.enabled || !box.gameObject.activeInHierarchy) continue;
                box.Bounds(out Vector3 min, out Vector3 max);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    || !Slab(origin.z, d.z, min.z, max.z, ref near, ref far)) continue;
                if (near < 0 || near > far || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = box };
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size that changes only when set; Unity's Screen.width and height are read-only
        /// and follow the window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // The active camera tagged MainCamera.
        public static Camera main => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float x = (2 * position.x / Screen.width - 1) * tan * Screen.width / Screen.height;
            float y = (2 * position.y / Screen.height - 1) * tan;
            // The ray starts at the camera's position; Unity's starts on the near clip plane, a
            // little way out along the same line.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static bool mouseDown;

        public static bool multiTouchEnabled;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        // True on the frame that the first finger comes down.
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        /// <summary>The fingers held from now on (none: released); set by the host.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            mouseDown = touches.Length == 0 && positions.Length > 0;
            touches = positions.Select(p => new Touch { position = p }).ToArray();
        }

        internal static void EndFrame() { mouseDown = false; }
    }

    // Kept in playerprefs.txt in the working folder, a line key=value each.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return values;
            }
        }

        static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        /// <summary>
        /// Each set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
