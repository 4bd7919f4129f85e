// Stand-in of UnityEngine's animation (engine stand-in, see README): no poses; Animation and Animator keep
// their states and parameters, AnimationCurve evaluates its keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationBlendMode { Blend, Additive }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal float startTime = -1f;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 1f; } }
        public float time { get { return enabled ? Time.time - startTime : 0f; } set { startTime = Time.time - value; } }
        public static implicit operator bool(AnimationState state) { return state != null; }
        /// <summary>
        /// Empty here, so the state still drives the whole object. Unity limits it to this
        /// transform and, by default, its children.
        /// </summary>
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        // the clips as a prefab keeps them: a copy (Instantiate) makes its own states from these
        List<AnimationClip> clips = new List<AnimationClip>();
        List<string> clipNames = new List<string>();
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return name != null && States.TryGetValue(name, out s) ? s : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            clips.Add(clip);
            clipNames.Add(newName);
            states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default };
        }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (states.Count == 0)
                    for (int i = 0; i < clips.Count; i++)
                        states[clipNames[i]] = new AnimationState { name = clipNames[i], clip = clips[i], wrapMode = clips[i] != null ? clips[i].wrapMode : WrapMode.Default };
                return states;
            }
        }

        public IEnumerator GetEnumerator() { return States.Values.ToList().GetEnumerator(); }

        public bool isPlaying { get { return states.Values.Any(Playing); } }

        bool Playing(AnimationState s)
        {
            return s.enabled && (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever || s.time < s.length / Mathf.Max(Mathf.Abs(s.speed), 0.01f));
        }

        public bool IsPlaying(string name) { var s = this[name]; return s != null && Playing(s); }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in states.Values) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
            s.enabled = true;
            s.weight = 1f;
            s.startTime = Time.time;
            return true;
        }

        /// <summary>
        /// No fade happens here: each CrossFade switches at once like Play, where Unity ramps the
        /// weights over fadeLength.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        /// <summary>
        /// Neither weight nor fade is set: targetWeight and fadeLength are ignored here, where
        /// Unity fades the weight toward the target.
        /// </summary>
        public void Blend(string animation) { var s = this[animation]; if (s != null) { s.enabled = true; s.startTime = Time.time; } }
        public void Blend(string animation, float targetWeight) { Blend(animation); }
        public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation); }
        public void Stop() { foreach (var s in states.Values) s.enabled = false; }
        public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public AnimationCurve() : this(new Keyframe[0]) { }
        public int length { get { return keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        /// <summary>
        /// This gives the same straight line as Linear here, while Unity's curve has flat end
        /// tangents and so starts and ends slowly.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return Linear(timeStart, valueStart, timeEnd, valueEnd); }

        /// <summary>The curve's value at a time: the keys' values joined by straight lines, held past the ends.</summary>
        public float Evaluate(float time)
        {
            // Tangents are ignored here, so values between keys lie on straight lines, where Unity
            // curves them with each key's tangents.
            if (keys.Length == 0) return 0f;
            var sorted = keys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time) return sorted[0].value;
            for (int i = 1; i < sorted.Length; i++)
                if (time <= sorted[i].time)
                {
                    var a = sorted[i - 1]; var b = sorted[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / Mathf.Max(b.time - a.time, 1e-6f));
                }
            return sorted[sorted.Length - 1].value;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length { get { return 1f; } }
        public int nameHash { get { return 0; } }
    }

    /// <summary>A transition between states; the stand-in's Animator runs no state machine, so it is never in one.</summary>
    public struct AnimatorTransitionInfo
    {
        public int userNameHash { get { return 0; } }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public float speed { get; set; } = 1f;

        /// <summary>A stable hash of a parameter or state name.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (var ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        T Get<T>(int id) { object v; return parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        /// <summary>
        /// Damping is ignored and the value is set at once, where Unity eases toward it over
        /// dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { parameters[id] = true; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        /// <summary>
        /// This is always false, and the Play and CrossFade methods below have empty bodies, where
        /// Unity would switch states.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public void Play(string stateName) { }
        public void Play(string stateName, int layer) { }
        public void CrossFade(string stateName, float transitionDuration) { }
        public void CrossFade(string stateName, float transitionDuration, int layer) { }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer) { }
    }
}
