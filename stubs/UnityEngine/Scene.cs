// Stand-in for Unity's camera, physics ray casts, animation, sprites and textures. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public float fieldOfView = 60f;

        static Camera _main;
        public static Camera main
        {
            get
            {
                if (_main == null || !_main.isActiveAndEnabled || _main.tag != "MainCamera")
                    _main = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
                return _main;
            }
        }

        float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        public Vector3 WorldToScreenPoint(Vector3 aPoint)
        {
            var v = Quaternion.Inverse(transform.rotation) * (aPoint - transform.position);
            if (Math.Abs(v.z) < 1e-5f) v.z = 1e-5f;
            return new Vector3(Screen.width / 2f + v.x / v.z * Focal, Screen.height / 2f + v.y / v.z * Focal, v.z);
        }

        public Ray ScreenPointToRay(Vector3 aScreen)
        {
            var d = new Vector3(aScreen.x - Screen.width / 2f, aScreen.y - Screen.height / 2f, Focal);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 aOrigin, Vector3 aDirection) { origin = aOrigin; direction = aDirection.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>A box, axis aligned in the world, scaled by its object.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>
        /// Only enabled BoxColliders are tested, as boxes aligned to the world axes, ignoring the
        /// object's rotation; Unity tests every collider in its true orientation. A ray starting
        /// inside a box hits it here at distance 0, while Unity does not detect a collider
        /// containing the ray's origin.
        /// </summary>
        public static bool Raycast(Ray aRay, out RaycastHit aHit, float aMaxDistance = float.PositiveInfinity)
        {
            aHit = default(RaycastHit);
            bool any = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
            {
                var c = box.transform.TransformPoint(box.center);
                var half = Vector3.Scale(box.transform.lossyScale, box.size) / 2f;
                float near = 0, far = aMaxDistance;
                if (!Slab(aRay.origin.x, aRay.direction.x, c.x - Math.Abs(half.x), c.x + Math.Abs(half.x), ref near, ref far)) continue;
                if (!Slab(aRay.origin.y, aRay.direction.y, c.y - Math.Abs(half.y), c.y + Math.Abs(half.y), ref near, ref far)) continue;
                if (!Slab(aRay.origin.z, aRay.direction.z, c.z - Math.Abs(half.z), c.z + Math.Abs(half.z), ref near, ref far)) continue;
                if (any && near >= aHit.distance) continue;
                any = true;
                aHit = new RaycastHit { point = aRay.origin + aRay.direction * near, distance = near, collider = box };
            }
            return any;
        }

        static bool Slab(float aOrigin, float aDirection, float aMin, float aMax, ref float aNear, ref float aFar)
        {
            if (Math.Abs(aDirection) < 1e-8f) return aOrigin >= aMin && aOrigin <= aMax;
            float t1 = (aMin - aOrigin) / aDirection, t2 = (aMax - aOrigin) / aDirection;
            aNear = Math.Max(aNear, Math.Min(t1, t2));
            aFar = Math.Min(aFar, Math.Max(t1, t2));
            return aNear <= aFar;
        }
    }

    public enum WrapMode { Once = 1, Loop = 2, Default = 0 }
    public enum QueueMode { CompleteOthers, PlayNow }
    public enum PlayMode { StopSameLayer, StopAll }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Once;
        internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public AnimationEvent[] events { get { return eventList.ToArray(); } }
        public void AddEvent(AnimationEvent aEvent) { eventList.Add(aEvent); }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public float length { get { return clip.length; } }
    }

    /// <summary>The legacy Animation: one clip plays at a time; its events call methods on the object's scripts as its time passes them.</summary>
    public class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] Dictionary<string, AnimationState> _states;
        [NonSerialized] AnimationState _playing;
        [NonSerialized] readonly Queue<string> _queued = new Queue<string>();

        public void AddClip(AnimationClip aClip, string aName) { aClip.name = aName; clips.Add(aClip); _states = null; }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (_states == null) _states = clips.ToDictionary(c => c.name, c => new AnimationState { name = c.name, clip = c });
                return _states;
            }
        }

        public AnimationState this[string aName] { get { return States.TryGetValue(aName, out var s) ? s : null; } }

        public bool Play(string aName)
        {
            var state = this[aName];
            if (state == null) { Debug.Log("The AnimationClip '" + aName + "' couldn't be played because it isn't in the Animation component."); return false; }
            if (_playing == state) return true;
            _queued.Clear();
            state.time = 0;
            _playing = state;
            return true;
        }
        /// <summary>
        /// The fade length is ignored and the clip starts at once, where Unity blends the two clips
        /// over that time.
        /// </summary>
        public void CrossFade(string aName, float aFadeLength = 0.3f) { Play(aName); }
        public void CrossFadeQueued(string aName, float aFadeLength = 0.3f, QueueMode aMode = QueueMode.CompleteOthers)
        {
            if (_playing == null) Play(aName); else _queued.Enqueue(aName);
        }

        internal void Tick(float aDeltaTime)
        {
            var s = _playing;
            if (s == null) return;
            float from = s.time;
            s.time += aDeltaTime * s.speed;
            bool loop = s.clip.wrapMode == WrapMode.Loop;
            foreach (var e in s.clip.eventList)
            {
                bool passed = e.time > from && e.time <= s.time;
                if (loop && s.time > s.clip.length) passed |= e.time <= s.time - s.clip.length;
                if (passed) gameObject.SendMessage(e.functionName);
            }
            if (_playing != s || s.time < s.clip.length) return;
            if (loop) s.time -= s.clip.length;
            else if (_queued.Count > 0) { var next = this[_queued.Dequeue()]; next.time = 0; _playing = next; }
            else { s.time = s.clip.length; _playing = null; }
        }
    }

    /// <summary>
    /// Play only records the state's name and SetFloat only stores the value; nothing drives clips
    /// or transitions, unlike Unity's state machine.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public string currentState { get; private set; }
        public void Play(string aState) { currentState = aState; }
        public void SetFloat(string aName, float aValue) { _floats[aName] = aValue; }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        Color32[] _pixels;
        public Texture2D(int aWidth, int aHeight) { width = aWidth; height = aHeight; _pixels = new Color32[aWidth * aHeight]; }
        public Color32[] GetPixels32() { return (Color32[])_pixels.Clone(); }
        public void SetPixels32(Color32[] aPixels) { _pixels = (Color32[])aPixels.Clone(); }
        /// <summary>
        /// Does nothing, as nothing is drawn; in Unity this uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float aX, float aY, float aWidth, float aHeight) { x = aX; y = aY; width = aWidth; height = aHeight; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored and only the texture is kept, whereas Unity builds the
        /// sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D aTexture, Rect aRect, Vector2 aPivot) { return new Sprite { texture = aTexture }; }
    }
}
