/*
 * Measures frame rate, hitches, background time and memory in real time, so time scale does not
 * affect it. Each Update counts a frame and checks the gap since the previous Update against the
 * hitch threshold. Once per update interval, the frame count becomes an FPS sample that feeds the
 * minimum and the running mean. Pause callbacks add up background time and make the first frame
 * after resuming restart the interval. Retire destroys the component, which unsubscribes the
 * low-memory handler, and returns a final report.
 */
using System;
using UnityEngine;
using UnityEngine.Profiling;

public class PerformanceMonitor : MonoBehaviour
{
    // Exposed parameters
    private float _updateInterval    = 1.0f; // How often to update FPS
    private float _hitchDurationThreshold = 0.1f; // How long the thread needs to hang for to trigger a hitch (Default = 100 ms)

    // Update tracking
    private float m_LastInterval; // Last interval end time
    private int m_Frames; // Frames over current interval
    private float _lastUpdateTimestamp;

    // Lifecycle event callback(s)
    protected Action OnUpdateInterval;

    // Data
    private float   _initializationTimestamp;
    private bool    _initialized;
    private float   _lastAppPauseTimestamp = -1;
    private float   _appSuspensionDuration = -1;
    private bool    _appBackgrounded;

    private Func<bool>  _ignoreHitchPredicate;
    private uint        _initialAllocatedMemory;
    public float TotalTimeTracked { get; private set; }
    public int TotalFramesTracked { get; private set; }

    public float FPS       { get; private set; }
    public float MinFPS    { get; private set; }
    public float MeanFPS   { get; private set; }

    // Hitch data
    public int   HitchCount           { get; private set; }
    public float LongestHitchDuration { get; private set; }

    // Memory data
    public int LowMemoryEventCount { get; private set; }

    public class PerformanceReport
    {
        public float AppInBackgroundDuration;
        public float MonitoringDuration;
        public float MeanFramerate;
        public float MinimumFramerate;
        public int HitchCount;
        public float LongestHitchDuration;
        public int LowMemoryWarningCount;
        public uint FinalTotalReservedMemory;
        public uint FinalTotalAllocatedMemory;
        public uint InitialTotalAllocatedMemory;
    }

    public PerformanceReport Retire()
    {
        // Unity destroys the component at the end of the frame, so the report below still reads
        // live values.
        Destroy(this);
        return GetPerformanceReport();
    }

    public PerformanceReport GetPerformanceReport()
    {
        // Monitoring time excludes background time. For example, starting at 10 s and reporting at
        // 130 s with 20 s suspended gives 100 s. MinimumFramerate stays at float.MaxValue if no
        // interval has completed.
        return new PerformanceReport
        {
            // Test duration
            MonitoringDuration = Time.realtimeSinceStartup - _initializationTimestamp - Mathf.Max(0.0f, _appSuspensionDuration), // Time we've actually been monitoring

            // Performance Metrics
            MeanFramerate = MeanFPS,
            MinimumFramerate = MinFPS,
            HitchCount = HitchCount,
            LongestHitchDuration = LongestHitchDuration,

            // Memory Metrics
            LowMemoryWarningCount = LowMemoryEventCount,

            // Behaviour Metrics
            AppInBackgroundDuration = _appSuspensionDuration,

            // Platform Metrics
            InitialTotalAllocatedMemory = _initialAllocatedMemory,

            FinalTotalAllocatedMemory = Profiler.GetTotalAllocatedMemory(),
            FinalTotalReservedMemory = Profiler.GetTotalReservedMemory()
        };
    }

    public void Initialize(
        Func<bool>  ignoreHitchPredicate   = null,
        float       updateInterval         = 1.0f,
        float       hitchDurationThreshold = 0.1f)
    {
        // Only the first call applies its arguments and subscribes to low-memory events; later
        // calls do nothing.
        if (!_initialized)
        {
            _ignoreHitchPredicate                   = ignoreHitchPredicate;
            _hitchDurationThreshold                 = hitchDurationThreshold;
            _updateInterval                         = updateInterval;

            Application.lowMemory                   += IncrementLowMemoryWarningCount;

            Reset();

            _initialized = true;
        }
    }

    public void Reset()
    {
        // Restarts every counter except LowMemoryEventCount and leaves the low-memory subscription
        // alone, so that count spans resets.
        _initializationTimestamp = Time.realtimeSinceStartup;

        m_LastInterval = Time.realtimeSinceStartup;
        _lastUpdateTimestamp = Time.realtimeSinceStartup;

        m_Frames = 0;

        FPS = 0.0f;
        MinFPS = Single.MaxValue;
        MeanFPS = 0.0f;
        TotalFramesTracked = 0;
        TotalTimeTracked = 0;

        HitchCount = 0;
        LongestHitchDuration = 0.0f;

        _lastAppPauseTimestamp = -1.0f;
        _appSuspensionDuration = 0;
        _appBackgrounded = false;

        _initialAllocatedMemory = Profiler.GetTotalAllocatedMemory();
    }

    private void Awake()
    {
        Initialize();
    }

    private void OnDestroy()
    {
        Application.lowMemory -= IncrementLowMemoryWarningCount;
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            // The background flag tells the next Update to restart the interval rather than count
            // the gap as a hitch.
            _lastAppPauseTimestamp = Time.realtimeSinceStartup;
            _appBackgrounded = true;
        }
        else if (_lastAppPauseTimestamp > 0.0f)
        {
            // Time is added only when a pause was recorded, and adding up covers several trips to
            // the background.
            _appSuspensionDuration += (Time.realtimeSinceStartup - _lastAppPauseTimestamp);
            _lastAppPauseTimestamp = -1.0f;
        }
    }

    private void Update()
    {
        m_Frames++;
        var timeNow = Time.realtimeSinceStartup;

        // Data collection should be skipped when in the background
        if (_appBackgrounded)
        {
            // Frames and time from before and during the pause are dropped from the current
            // interval.
            ResetTemporaryTrackingData(timeNow);
        }
        else if (timeNow - _lastUpdateTimestamp > _hitchDurationThreshold)
        {
            // Has the app thread hung this frame for longer than the hitch threshold
            if (_ignoreHitchPredicate == null || !_ignoreHitchPredicate())
            {
                HitchCount++;
                // For example, with a 0.1 s threshold, a 0.25 s gap counts one hitch and raises
                // the longest hitch to 0.25 s if it was lower.
                LongestHitchDuration = Mathf.Max(LongestHitchDuration, timeNow - _lastUpdateTimestamp);
            }
            else // Ignore this hitch
            {
                // An ignored hitch also discards the current interval, so the stall does not lower
                // FPS.
                ResetTemporaryTrackingData(timeNow);
            }
        }

        // For example, 55 frames over 1.02 s since the interval start give an FPS of about 53.9.
        // The mean divides all tracked frames by all tracked time rather than averaging samples.
        if (timeNow > m_LastInterval + _updateInterval && (timeNow - m_LastInterval > 0.0f))
        {
            FPS = m_Frames / (timeNow - m_LastInterval);
            MinFPS = Mathf.Min(FPS, MinFPS);

            TotalTimeTracked += timeNow - m_LastInterval;
            TotalFramesTracked += m_Frames;

            MeanFPS = TotalFramesTracked / TotalTimeTracked;

            if (OnUpdateInterval != null)
            {
                OnUpdateInterval();
            }

            ResetTemporaryTrackingData(timeNow);
        }

        _lastUpdateTimestamp = timeNow;
        // Cleared after one frame, so only the first Update after resuming is treated specially.
        _appBackgrounded = false;
    }

    private void ResetTemporaryTrackingData(float timeNow)
    {
        m_Frames = 0;
        m_LastInterval = timeNow;
    }

    private void IncrementLowMemoryWarningCount()
    {
        LowMemoryEventCount++;
    }
}
