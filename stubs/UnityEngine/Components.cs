// Stand-in for UnityEngine's engine components and assets kept as plain state: Camera (perspective
// projection on a fixed Screen), Animator, AudioSource and AudioClip (timers, no sound), Material,
// AnimationCurve, TrailRenderer, Sprite, Texture2D, Cursor, Screen, RectTransformUtility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Fixed at 1920 by 1080 in this stub, unlike Unity, where these report the real window size.
    /// The Camera projection below centres on these two numbers.
    /// </summary>
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera in the loaded scenes.</summary>
        public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None)
            .FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        private float Focal => Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var local = new Vector3(pos.x - Screen.width / 2f, pos.y - Screen.height / 2f, Focal);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            if (MathF.Abs(l.z) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            return new Vector3(Screen.width / 2f + l.x / l.z * Focal, Screen.height / 2f + l.y / l.z * Focal, l.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera the world point is already a screen point (overlay canvas).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    /// <summary>Parameters by name hash. A clip event added by the host sends a message some time after a trigger.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<int, float> _floats = new Dictionary<int, float>();
        private Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private Dictionary<int, int> _triggerCounts = new Dictionary<int, int>();
        private List<(int trigger, float delay, string message)> _clipEvents = new List<(int, float, string)>();
        private List<(float at, string message)> _pending = new List<(float, string)>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => _floats[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => _bools[id] = value;
        public bool GetBool(string name) => _bools.TryGetValue(StringToHash(name), out var v) && v;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            _triggerCounts[id] = TriggerCount(id) + 1;
            foreach (var e in _clipEvents.Where(e => e.trigger == id)) _pending.Add((Time.time + e.delay, e.message));
        }

        /// <summary>Stand-in API: how often a trigger was set, for the host's display and tests.</summary>
        public int TriggerCount(string name) => TriggerCount(StringToHash(name));
        private int TriggerCount(int id) => _triggerCounts.TryGetValue(id, out var n) ? n : 0;

        /// <summary>Stand-in API: an animation event that sends a message some seconds after the trigger.</summary>
        public void AddClipEvent(string trigger, float delay, string message) => _clipEvents.Add((StringToHash(trigger), delay, message));

        internal override void EngineUpdate()
        {
            foreach (var p in _pending.Where(p => Time.time >= p.at).ToList())
            {
                _pending.Remove(p);
                gameObject.SendMessage(p.message);
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>No sound: playing lasts the clip's length (forever when looping) or until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool _playing;
        private float _start;
        public bool isPlaying => _playing && clip != null && (loop || Time.time - _start < clip.length);
        public void Play() { _playing = true; _start = Time.time; }
        public void Stop() => _playing = false;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the given name, unlike Unity, which returns null when
        /// no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; name = source.name; _floats = new Dictionary<string, float>(source._floats); }
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluates by straight lines between keys, clamped at both ends.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1]; var b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Ignores the texture, rect and pivot and always gives a sprite named Sprite, unlike
        /// Unity, which builds the sprite from that region of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "Sprite" };
    }
}
