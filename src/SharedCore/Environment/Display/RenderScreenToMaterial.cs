using System.Collections;
using UnityEngine;

namespace SharedCore.Environment.Display
{
    /// <summary>
    /// Bakes what a camera shows into a texture set on a material (the Tales screenshot plane),
    /// so a still copy of the screen can stay up while the scene behind it changes.
    /// </summary>
    public class RenderScreenToMaterial : MonoBehaviour
    {
        public static RenderScreenToMaterial Instance { get; private set; }

        public Camera sourceCamera;

        public Material targetMaterial;

        /// <summary>
        /// True while the material shows the baked screen.
        /// </summary>
        public bool bakeState;

        private RenderTexture _buffer;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
            if (_buffer != null)
            {
                Destroy(_buffer);
            }
        }

        /// <summary>
        /// With bake, the screen is captured now (immediate) or at the end of the frame, once
        /// everything was drawn.
        /// </summary>
        public void SetStateBakeBackground(bool bake, bool immediate)
        {
            bakeState = bake;
            if (!bake)
            {
                return;
            }
            if (immediate)
            {
                Bake();
            }
            else
            {
                StartCoroutine(BakeAtEndOfFrame());
            }
        }

        private IEnumerator BakeAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            Bake();
        }

        private void Bake()
        {
            if (_buffer == null || _buffer.width != Screen.width || _buffer.height != Screen.height)
            {
                _buffer = new RenderTexture(Screen.width, Screen.height, 24);
                _buffer.Create();
            }
            Camera camera = sourceCamera != null ? sourceCamera : Camera.main;
            RenderTexture previous = camera.targetTexture;
            camera.targetTexture = _buffer;
            camera.Render();
            camera.targetTexture = previous;
            targetMaterial.mainTexture = _buffer;
        }
    }
}
