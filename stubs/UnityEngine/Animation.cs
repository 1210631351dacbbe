// Stands in for Unity's animation and particle types: plain components that keep their state (nothing is animated).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) => events = events.Append(evt).ToArray();
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) => runtimeAnimatorController = controller;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var clip) ? clip : runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == name);
            set => overrides[name] = value;
        }
        public AnimationClip this[AnimationClip clip] { get => this[clip.name]; set => this[clip.name] = value; }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time, clipLength;
        internal bool looping;
        public int shortNameHash => hash;
        public int fullPathHash => hash;
        public int nameHash => hash;
        public float normalizedTime => clipLength > 0f ? time / clipLength : 1f;
        public float length => clipLength;
        public float speed => 1f;
        public bool loop => looping;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
        public bool IsTag(string tag) => false;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;
        float stateStart;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => runtimeAnimatorController != null;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public int layerCount => 1;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (var c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => parameters.Remove(StringToHash(name));
        public void ResetTrigger(int id) => parameters.Remove(id);

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            stateHash = stateNameHash;
            stateStart = Time.time;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) => Play(stateHashName);
        public void Rebind() => parameters.Clear();
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => StringToHash(c.name) == stateHash);
            return new AnimatorStateInfo { hash = stateHash, time = (Time.time - stateStart) * speed, clipLength = clip?.length ?? 0f };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            runtimeAnimatorController?.animationClips.Where(c => StringToHash(c.name) == stateHash).Select(c => new AnimatorClipInfo { clip = c, weight = 1f }).ToArray() ?? new AnimatorClipInfo[0];
        public bool IsInTransition(int layerIndex) => false;
        public bool HasState(int layerIndex, int stateID) => runtimeAnimatorController?.animationClips.Any(c => StringToHash(c.name) == stateID) ?? false;
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;
        public void SetLayerWeight(int layerIndex, float weight) { }
        public float GetLayerWeight(int layerIndex) => 1f;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float time { get; set; }
        public float normalizedTime { get => clip != null && clip.length > 0f ? time / clip.length : 0f; set => time = value * (clip?.length ?? 0f); }
        public float speed { get; set; } = 1f;
        public float length => clip?.length ?? 0f;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        string playing;
        float playStart;
        AnimationClip defaultClip;

        public AnimationClip clip
        {
            get => defaultClip;
            set
            {
                defaultClip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => playing != null && (this[playing]?.clip is AnimationClip c && (c.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || Time.time - playStart < c.length));
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public int GetClipCount() => states.Count;
        public void AddClip(AnimationClip clip, string newName) => states.Add(new AnimationState { clip = clip, name = newName });
        public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public bool Play() => defaultClip != null && Play(defaultClip.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            if (this[animation] == null) return false;
            playing = animation;
            playStart = Time.time;
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public AnimationState PlayQueued(string animation) => Play(animation) ? this[animation] : null;
        public void Stop() => playing = null;
        public void Stop(string name)
        {
            if (playing == name) playing = null;
        }
        public bool IsPlaying(string name) => playing == name && isPlaying;
        public void Sample() { }
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public struct MinMaxCurve
    {
        public float constant { get; set; }
        public float constantMin { get; set; }
        public float constantMax { get; set; }
        public MinMaxCurve(float constant) : this() => this.constant = constantMin = constantMax = constant;
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    public struct MinMaxGradient
    {
        public Color color { get; set; }
        public MinMaxGradient(Color color) : this() => this.color = color;
        public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
    }

    public class ParticleSystem : Component
    {
        internal readonly Settings settings = new Settings();
        bool playing;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isPaused { get; private set; }
        public bool isEmitting => playing;
        public int particleCount { get; private set; }
        public float time { get; set; }

        internal sealed class Settings
        {
            public float duration = 5f, simulationSpeed = 1f;
            public bool loop = true, playOnAwake = true, emissionEnabled = true;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startDelay = 0f, rateOverTime = 10f;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
        }

        public struct MainModule
        {
            internal Settings s;
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
        }

        public struct EmissionModule
        {
            internal Settings s;
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
        }

        public MainModule main => new MainModule { s = settings };
        public EmissionModule emission => new EmissionModule { s = settings };

        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var system in Family(withChildren))
            {
                system.playing = true;
                system.isPaused = false;
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var system in Family(withChildren))
            {
                system.playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) system.particleCount = 0;
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var system in Family(withChildren)) system.isPaused = true;
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            foreach (var system in Family(withChildren)) system.particleCount = 0;
        }
        public void Simulate(float t) => time += t;
        public void Emit(int count) => particleCount = Math.Min(particleCount + count, settings.maxParticles);
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Family(withChildren).Any(s => s.playing || s.particleCount > 0);
    }
}
