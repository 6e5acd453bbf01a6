// Stand-in for UnityEngine's art and sound: Sprite, Texture2D, AudioClip, AudioSource, SpriteRenderer,
// Animator. Art and sound are blank placeholders: a clip lasts a fixed second, so isPlaying and an
// animation's normalizedTime come true as time passes. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Texture : Object { public int width = 100, height = 100; }
    public class Texture2D : Texture
    {
        readonly Dictionary<(int, int), Color> pixels = new Dictionary<(int, int), Color>();
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void SetPixel(int x, int y, Color c) { pixels[(x, y)] = c; }
        public Color GetPixel(int x, int y) { return pixels.TryGetValue((x, y), out var c) ? c : Color.clear; }
        public void Apply() { }
        /// <summary>A blank texture asset (an inspector placeholder).</summary>
        Texture2D() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture;
    }
    public class AnimationClip : Object { public float length { get { return AudioClip.StandInLength; } } }
    /// <summary>A blank controller: one clip of the fixed stand-in length.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get { return new[] { new AnimationClip { name = name } }; } }
    }

    public class AudioClip : Object
    {
        public const float StandInLength = 1f;
        public float length { get { return StandInLength; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;
        float startedAt = -1f, pausedAt = -1f, oneShotUntil = -1f;

        public bool isPlaying
        {
            get
            {
                if (pausedAt < 0 && Time.unscaledTime < oneShotUntil) return true;   // a one-shot plays for its clip's length
                if (startedAt < 0 || pausedAt >= 0 || clip == null) return false;
                // Pitch is ignored, so a clip counts as playing for the fixed second at any pitch.
                // Unity's pitch changes the playback speed and so how long the clip lasts.
                return loop || Time.unscaledTime - startedAt < clip.length;
            }
        }
        public float time
        {
            get { if (startedAt < 0 || clip == null) return 0f; var t = (pausedAt >= 0 ? pausedAt : Time.unscaledTime) - startedAt; return loop ? t % clip.length : Mathf.Min(t, clip.length); }
            set { startedAt = Time.unscaledTime - value; }
        }
        public void Play()
        {
            startedAt = Time.unscaledTime; pausedAt = -1f;
            if (clip != null) Runtime.Emit("sound " + name + ": " + clip.name);
        }
        public void PlayOneShot(AudioClip c)
        {
            if (c == null) return;
            oneShotUntil = Mathf.Max(oneShotUntil, Time.unscaledTime + c.length);
            Runtime.Emit("sound " + name + ": " + c.name);
        }
        /// <summary>
        /// The volumeScale argument is ignored here. Unity scales this one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        public void Stop() { startedAt = -1f; pausedAt = -1f; oneShotUntil = -1f; }
        public void Pause() { if (isPlaying) pausedAt = Time.unscaledTime; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public Vector2 size = Vector2.one;
    }
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// The box sits at the transform's position and is sized by its lossyScale, not by the
        /// sprite. In Unity, the bounds come from what the renderer draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        /// <summary>
        /// Only x and y are checked. Unity's Contains also checks z.
        /// </summary>
        public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public float length { get { return AudioClip.StandInLength; } }
        public bool IsName(string n) { return state == n || (state != null && state.EndsWith("." + n)); }
    }

    /// <summary>Plays named states of a blank controller: each state lasts a fixed second.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        string state = "Entry";
        float startedAt;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        /// <summary>
        /// The hash's decimal text becomes the state name, so IsName and exits see that text. Unity
        /// looks up the state whose name hashes to the value.
        /// </summary>
        public void Play(int stateNameHash, int layer) { Play(stateNameHash.ToString(), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // As Unity: without a time, playing the state already playing does not restart it.
            if (float.IsNegativeInfinity(normalizedTime)) { if (state == stateName) return; normalizedTime = 0f; }
            state = stateName; startedAt = Time.time - normalizedTime * AudioClip.StandInLength;
            Runtime.Emit("animation " + name + ": " + stateName, true);
        }
        /// <summary>The controller's exit transitions (a state → the state it goes to when its clip ends), as the scene sets them.</summary>
        public readonly Dictionary<string, string> exits = new Dictionary<string, string>();
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            while (speed > 0 && exits.TryGetValue(state, out var next) && (Time.time - startedAt) * speed >= AudioClip.StandInLength)
            {
                startedAt += AudioClip.StandInLength / speed;
                state = next;
            }
            return new AnimatorStateInfo { state = state, normalizedTime = (Time.time - startedAt) * speed / AudioClip.StandInLength };
        }
        /// <summary>
        /// The trigger is only stored and reported, and no state change follows. In Unity, the
        /// controller's transitions consume the trigger.
        /// </summary>
        public void SetTrigger(string n) { parameters[n] = true; Runtime.Emit("animation " + name + ": trigger " + n, true); }
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public bool GetBool(string n) { return parameters.TryGetValue(n, out var v) && v is bool b && b; }
        public void SetInteger(string n, int v) { parameters[n] = v; }
        public void Rebind() { state = "Entry"; startedAt = Time.time; parameters.Clear(); }
        public void Update(float deltaTime) { startedAt -= deltaTime; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { public double length { get { return AudioClip.StandInLength; } } }

    /// <summary>Plays a blank clip of the fixed stand-in length; loopPointReached fires at its end.</summary>
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public string url;
        public bool isLooping, isPrepared = true;
        public event EventHandler loopPointReached;
        public delegate void EventHandler(VideoPlayer source);
        double startedAt = -1, pausedAt = -1;
        bool ended;
        public bool isPlaying { get { return startedAt >= 0 && pausedAt < 0 && (isLooping || Time.unscaledTime - startedAt < AudioClip.StandInLength); } }
        public double time
        {
            get { return startedAt < 0 ? 0 : Math.Min((pausedAt >= 0 ? pausedAt : Time.unscaledTime) - startedAt, AudioClip.StandInLength); }
            // Seeking keeps a paused or stopped video paused (it does not start it), as in Unity.
            set { if (startedAt < 0 && pausedAt < 0) pausedAt = Time.unscaledTime; startedAt = (pausedAt >= 0 ? pausedAt : Time.unscaledTime) - value; }
        }
        /// <summary>
        /// Frames assume 30 per second. Unity uses the clip's own frame rate.
        /// </summary>
        public long frame { get { return (long)(time * 30); } set { time = value / 30.0; } }
        public double length { get { return AudioClip.StandInLength; } }
        public ulong frameCount { get { return (ulong)(AudioClip.StandInLength * 30); } }
        /// <summary>
        /// Preparation finishes at once here. In Unity it is asynchronous.
        /// </summary>
        public void Prepare() { isPrepared = true; }
        public void Play()
        {
            if (pausedAt >= 0) { startedAt += Time.unscaledTime - pausedAt; pausedAt = -1; }
            else { startedAt = Time.unscaledTime; ended = false; }
            Runtime.Emit("video " + name + ": " + (clip != null ? clip.name : url), true);
            Runtime.Watch(this, () => { if (!ended && startedAt >= 0 && !isLooping && Time.unscaledTime - startedAt >= AudioClip.StandInLength) { ended = true; loopPointReached?.Invoke(this); } return startedAt < 0 || ended; });
        }
        public void Pause() { if (isPlaying) pausedAt = Time.unscaledTime; }
        public void Stop() { startedAt = -1; pausedAt = -1; }
        /// <summary>
        /// This does nothing here. Unity mutes the given audio track.
        /// </summary>
        public void SetDirectAudioMute(ushort track, bool mute) { }
    }
}
