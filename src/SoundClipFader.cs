/*
 * Fades this object's AudioSource volume and stereo pan toward target values over FadeToDuration
 * seconds, advanced each frame in Update. Start begins a fade for any value that differs from its
 * target. StartVolumeFade and StartPanFade begin new fades at runtime. A start time of -1 marks a
 * fade as idle, and both fades share FadeToDuration.
 */
using SharedCore;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundClipFader : MonoBehaviour
{
    [SerializeField]
    private float FadeToPan;
    [SerializeField]
    private float FadeToVolume = 1;
    [SerializeField]
    private float FadeToDuration = 1;
    public bool DestroyOnFadeOut = true;
    public float FadeCurveStrength = 1;
    [SerializeField]
    private AudioSource Source;

    private float _volumeFadeStartTime = -1;
    private float _fadeStartVolume;
    private float _panFadeStartTime = -1;
    private float _fadeStartPan;

    private void Awake()
    {
        this.GetDependencies(false);
    }

    /// <summary>
    /// Reset runs when the component is added or reset in the editor, so the AudioSource reference
    /// is refreshed there.
    /// </summary>
    void Reset()
    {
        this.GetDependencies(true);
    }

    void Start()
    {
        if (this.Source.volume != this.FadeToVolume)
        {
            this._volumeFadeStartTime = UnityEngine.Time.time;
            this._fadeStartVolume = this.Source.volume;
        }

        if (this.Source.panStereo != this.FadeToPan)
        {
            this._panFadeStartTime = UnityEngine.Time.time;
            this._fadeStartPan = this.Source.panStereo;
        }
    }

    private void GetDependencies(bool forceReinit = false)
    {
        if (forceReinit || !this.Source)
        {
            this.Source = GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        if (this._volumeFadeStartTime > 0)
        {
            // The third argument is the elapsed fraction of the fade; for example, a 2 second fade
            // started at 10 s gives 0.5 at 11 s.
            this.Source.volume = MathExtensions.MixIn(this._fadeStartVolume, this.FadeToVolume, (UnityEngine.Time.time - this._volumeFadeStartTime) / this.FadeToDuration, this.FadeCurveStrength);

            if (UnityEngine.Time.time >= (this._volumeFadeStartTime + this.FadeToDuration))
            {
                this._volumeFadeStartTime = -1;

                // When a fade ends at a volume of zero or below and DestroyOnFadeOut is set, the
                // whole GameObject is destroyed.
                if (this.DestroyOnFadeOut && this.FadeToVolume <= 0)
                {
                    Destroy(this.gameObject);
                }
            } 
        }

        if (this._panFadeStartTime > 0)
        {
            this.Source.panStereo = MathExtensions.MixIn(this._fadeStartPan, this.FadeToPan, (UnityEngine.Time.time - this._panFadeStartTime) / this.FadeToDuration, this.FadeCurveStrength);

            if (UnityEngine.Time.time >= (this._panFadeStartTime + this.FadeToDuration))
            {
                this._panFadeStartTime = -1;
            }
        }
    }

    public void StartVolumeFade(float fadeToVolume, float fadeToDuration)
    {
        this._volumeFadeStartTime = UnityEngine.Time.time;
        this._fadeStartVolume = this.Source.volume;
        this.FadeToVolume = fadeToVolume;
        // This sets the shared duration, so any pan fade already running also changes length.
        this.FadeToDuration = fadeToDuration;
    }

    public void StartPanFade(float fadeToPan, float fadeToDuration)
    {
        this._panFadeStartTime = UnityEngine.Time.time;
        this._fadeStartPan = this.Source.panStereo;
        this.FadeToPan = fadeToPan;
        this.FadeToDuration = fadeToDuration;
    }
}
