// Stand-in for ProCamera2D (Luis Pedro Fonseca): the 2D camera's move hooks and its cinematics, which ease the camera to each target and hold there.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType { EaseInOut, EaseIn, EaseOut, Linear }

    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }

        /// <summary>Called with the frame time before and after the camera moves, each frame and on an instant move.</summary>
        public event Action<float> PreMoveUpdate, PostMoveUpdate;

        /// <summary>The width and height of the world the camera shows.</summary>
        public Vector2 ScreenSizeInWorldCoordinates
        {
            get
            {
                var view = GetComponent<Camera>();
                if (view == null) return Vector2.zero;
                float height = 2 * view.orthographicSize;
                return new Vector2(height * view.aspect, height);
            }
        }

        void Awake() { Instance = this; }

        void OnDestroy() { if (Instance == this) Instance = null; }

        /// <summary>
        /// Both hooks fire back to back with no movement between them, unlike ProCamera2D, which
        /// moves the camera toward its targets between PreMoveUpdate and PostMoveUpdate.
        /// </summary>
        void LateUpdate()
        {
            PreMoveUpdate?.Invoke(Time.deltaTime);
            PostMoveUpdate?.Invoke(Time.deltaTime);
        }

        public void MoveCameraInstantlyToPosition(Vector2 position)
        {
            PreMoveUpdate?.Invoke(Time.deltaTime);
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            PostMoveUpdate?.Invoke(Time.deltaTime);
        }
    }

    public class ProCamera2DCinematics : MonoBehaviour
    {
        class CinematicTarget
        {
            public Transform Target;
            /// <summary>
            /// Zoom is stored but never applied, unlike ProCamera2DCinematics, which zooms the
            /// camera for each target.
            /// </summary>
            public float EaseInDuration, HoldDuration, Zoom;
            public EaseType EaseType;
        }

        [NonSerialized] List<CinematicTarget> targets = new List<CinematicTarget>();
        [NonSerialized] int current;
        [NonSerialized] float elapsed;
        [NonSerialized] bool arrived;
        [NonSerialized] Vector3 start;

        /// <summary>Called with the target's index when the camera reaches it.</summary>
        public Action<int> CinematicReachedTarget;
        public Action OnDisableAction;

        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }

        /// <summary>A negative holdDuration holds on the target until Stop.</summary>
        public void AddCinematicTarget(Transform target, float easeInDuration = 1, float holdDuration = 1, float zoom = 1, EaseType easeType = EaseType.EaseInOut)
        {
            targets.Add(new CinematicTarget { Target = target, EaseInDuration = easeInDuration, HoldDuration = holdDuration, Zoom = zoom, EaseType = easeType });
        }

        public void RemoveCinematicTarget(Transform target) { targets.RemoveAll(entry => entry.Target == target); }

        public void Play()
        {
            if (IsPlaying || targets.Count == 0) return;
            IsPlaying = true;
            IsPaused = false;
            NextTarget(0);
        }

        public void Stop() { IsPlaying = IsPaused = false; }

        public void Pause() { IsPaused = IsPlaying; }

        public void Unpause() { IsPaused = false; }

        void OnDisable() { OnDisableAction?.Invoke(); }

        void NextTarget(int index)
        {
            current = index;
            elapsed = 0;
            arrived = false;
            start = transform.position;
            if (current >= targets.Count) Stop();
        }

        void Update()
        {
            if (!IsPlaying || IsPaused) return;
            var entry = targets[current];
            elapsed += Time.deltaTime;
            if (arrived)
            {
                if (entry.HoldDuration >= 0 && elapsed >= entry.HoldDuration) NextTarget(current + 1);
                return;
            }
            float progress = entry.EaseInDuration <= 0 ? 1 : Mathf.Clamp01(elapsed / entry.EaseInDuration);
            var position = Vector3.Lerp(start, entry.Target.position, Ease(entry.EaseType, progress));
            position.z = transform.position.z;
            var camera2D = GetComponent<ProCamera2D>();
            if (camera2D != null) camera2D.MoveCameraInstantlyToPosition(position);
            else transform.position = position;
            if (progress < 1) return;
            arrived = true;
            elapsed = 0;
            CinematicReachedTarget?.Invoke(current);
        }

        static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.EaseIn: return t * t;
                case EaseType.EaseOut: return t * (2 - t);
                case EaseType.EaseInOut: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                default: return t;
            }
        }
    }
}
