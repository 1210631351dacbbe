// Stands in for Unity's animation and particle types: plain components that keep their state (a legacy clip animates only objects' m_IsActive).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();
        readonly List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();
        public float length { get; set; }
        public AnimationEvent[] events
        {
            get => clipEvents.ToArray();
            set { clipEvents.Clear(); clipEvents.AddRange(value ?? new AnimationEvent[0]); }
        }
        public void AddEvent(AnimationEvent evt) => clipEvents.Add(evt);
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves.Add((relativePath, type, propertyName, curve));

        /// <summary>Sets the objects under root (by their paths) active as its m_IsActive curves are at the time, clamped to its length.</summary>
        internal void SampleAnimation(GameObject root, float time)
        {
            foreach (var (path, _, _, curve) in curves.Where(c => c.type == typeof(GameObject) && c.property == "m_IsActive"))
            {
                root.transform.Find(path)?.gameObject.SetActive(curve.Evaluate(Mathf.Clamp(time, 0f, length)) > 0.5f);
            }
        }
    }

    /// <summary>A call that a clip makes at its time: the method of that name on the animated object's components.</summary>
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    /// <summary>A controller's transition: its trigger, set in the state from (in any state when from is null), leads to the state to.</summary>
    public class AnimatorTransition
    {
        public string from { get; set; }
        public string trigger { get; set; }
        public string to { get; set; }
    }

    /// <summary>The host's stand-in for a controller asset: its clips (a state plays the clip of its name), its parameters and its transitions.</summary>
    public class RuntimeAnimatorController : Object
    {
        /// <summary>The states that have behaviours, entered and left as the animator changes state; the first is the default state.</summary>
        public virtual AnimatorState[] states { get; set; } = new AnimatorState[0];
        public virtual AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public virtual AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
        public virtual AnimatorTransition[] transitions { get; set; } = new AnimatorTransition[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController(RuntimeAnimatorController controller) => runtimeAnimatorController = controller;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public override AnimationClip[] animationClips => runtimeAnimatorController?.animationClips.Select(c => this[c.name]).ToArray() ?? new AnimationClip[0];
        public override AnimatorControllerParameter[] parameters => runtimeAnimatorController?.parameters ?? new AnimatorControllerParameter[0];
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var clip) ? clip : runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == name);
            set => overrides[name] = value;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time, clipLength;
        public int shortNameHash => hash;
        public float normalizedTime => clipLength > 0f ? time / clipLength : 1f;
        public float length => clipLength;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    /// <summary>Keeps parameters and the state last played; a state's clip (by name in the controller) gives its length.</summary>
    public class Animator : Behaviour
    {
        static readonly List<Animator> inStates = new List<Animator>();
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        int stateHash;
        float stateStart;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized => runtimeAnimatorController != null;
        public AnimatorControllerParameter[] parameters => runtimeAnimatorController?.parameters ?? new AnimatorControllerParameter[0];
        public bool IsInTransition(int layerIndex) => false;

        // As Unity's, it enters its controller's default state (the first of its states) as it is enabled.
        void OnEnable()
        {
            if (runtimeAnimatorController?.states.Length > 0) Play(runtimeAnimatorController.states[0].name);
        }

        // FNV-1a over the name: a stable id per name, as Unity's hash is.
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (var c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        T Get<T>(int id) => values.TryGetValue(id, out var v) && v is T t ? t : default;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetBool(string name, bool value) => values[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => values[id] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetInteger(string name, int value) => values[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => values[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetFloat(string name, float value) => values[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => values[id] = value;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            values[id] = true;
            // A transition of the controller that the trigger takes from the current state: it is used up, the state entered.
            var transition = runtimeAnimatorController?.transitions.FirstOrDefault(t => StringToHash(t.trigger) == id && (t.from == null || StringToHash(t.from) == stateHash));
            if (transition == null) return;
            values.Remove(id);
            Play(transition.to);
        }
        public void ResetTrigger(string name) => values.Remove(StringToHash(name));
        public void ResetTrigger(int id) => values.Remove(id);

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            foreach (var behaviour in Behaviours()) behaviour.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            stateHash = stateNameHash;
            stateStart = Time.time - normalizedTime * (StateClip()?.length ?? 0f) / speed;
            foreach (var behaviour in Behaviours()) behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
            if (Behaviours().Length > 0 && !inStates.Contains(this)) inStates.Add(this);
        }

        /// <summary>Calls OnStateUpdate of the behaviours of each active animator's state, as its frame does.</summary>
        internal static void UpdateStates()
        {
            foreach (var animator in inStates.ToArray())
            {
                if (!animator) inStates.Remove(animator);
                else if (animator.isActiveAndEnabled) foreach (var behaviour in animator.Behaviours()) behaviour.OnStateUpdate(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
            }
        }
        StateMachineBehaviour[] Behaviours() => runtimeAnimatorController?.states.FirstOrDefault(s => StringToHash(s.name) == stateHash)?.behaviours ?? new StateMachineBehaviour[0];
        public void Rebind() => values.Clear();
        public void Update(float deltaTime) => stateStart -= deltaTime;
        AnimationClip StateClip() => runtimeAnimatorController?.animationClips.FirstOrDefault(c => StringToHash(c.name) == stateHash);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { hash = stateHash, time = (Time.time - stateStart) * speed, clipLength = StateClip()?.length ?? 0f };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            StateClip() is AnimationClip clip ? new[] { new AnimatorClipInfo { clip = clip, weight = 1f } } : new AnimatorClipInfo[0];
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A controller's state: its name and its behaviours (OnStateExit as the animator leaves it, OnStateEnter as it enters it).</summary>
    public class AnimatorState
    {
        public string name { get; set; }
        public StateMachineBehaviour[] behaviours { get; set; } = new StateMachineBehaviour[0];
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip?.length ?? 0f;
    }

    /// <summary>
    /// Legacy animation: clips by name; a clip plays for its length (scaled by its state's speed),
    /// setting what its curves animate as it starts and each frame, and calling its events as it
    /// passes them; the default clip plays when the component is enabled (playAutomatically).
    /// </summary>
    public sealed class Animation : Behaviour
    {
        static readonly List<Animation> running = new List<Animation>();
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        float playStart;
        float eventsUpTo;
        AnimationClip defaultClip;

        public bool playAutomatically { get; set; } = true;

        void OnEnable()
        {
            if (playAutomatically) Play();
        }

        /// <summary>Samples the playing clips at their time and calls the events that they have passed since the last frame.</summary>
        internal static void CallEvents()
        {
            foreach (var animation in running.ToArray())
            {
                var state = animation.playing == null ? null : animation[animation.playing];
                if (!animation || !animation.isActiveAndEnabled || state == null)
                {
                    running.Remove(animation);
                    continue;
                }
                var at = (Time.time - animation.playStart) * state.speed + state.time;
                state.clip.SampleAnimation(animation.gameObject, at);
                foreach (var evt in state.clip.events.Where(evt => evt.time >= animation.eventsUpTo && evt.time < at))
                {
                    animation.gameObject.SendMessage(evt.functionName, SendMessageOptions.DontRequireReceiver);
                }
                animation.eventsUpTo = at;
                if (at >= state.length) running.Remove(animation);
            }
        }

        public AnimationClip clip
        {
            get => defaultClip;
            set
            {
                defaultClip = value;
                if (value != null && !states.ContainsKey(value.name)) states[value.name] = new AnimationState { clip = value };
            }
        }
        public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : null;
        public bool isPlaying => playing != null && this[playing] is AnimationState state && (Time.time - playStart) * state.speed + state.time < state.length;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { clip = clip };
        public bool Play() => defaultClip != null && Play(defaultClip.name);
        public bool Play(string animation)
        {
            if (this[animation] == null) return false;
            playing = animation;
            playStart = Time.time;
            eventsUpTo = 0f;
            this[animation].clip.SampleAnimation(gameObject, this[animation].time);
            if (!running.Contains(this)) running.Add(this);
            return true;
        }
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() => playing = null;
        public bool IsPlaying(string name) => playing == name && isPlaying;
        public void Rewind()
        {
            foreach (var state in states.Values) state.time = 0f;
            playStart = Time.time;
        }
        public void Rewind(string name)
        {
            if (this[name] != null) this[name].time = 0f;
            if (playing == name) playStart = Time.time;
        }
        public void Sample() { }
    }

    public struct ParticleCollisionEvent { }

    public struct MinMaxGradient
    {
        public Color color { get; set; }
        public MinMaxGradient(Color color) => this.color = color;
        public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
    }

    public class ParticleSystem : Component
    {
        internal MinMaxGradient startColor = Color.white;
        public bool isPlaying { get; private set; } = true;

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        public MainModule main => new MainModule { system = this };
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
