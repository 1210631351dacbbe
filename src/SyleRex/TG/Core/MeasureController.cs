using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SyleRex.TG.Core
{
    /// <summary>
    /// Times named sections of SDK work. A section whose time exceeds its budget (in milliseconds,
    /// 0 = none) is logged as a warning; every finished section is logged at the low level.
    /// </summary>
    public static class MeasureController
    {
        private static readonly Dictionary<string, (Stopwatch watch, ulong budget)> running = new Dictionary<string, (Stopwatch, ulong)>();

        public static void MeasureStart(string id, ulong budget = 0)
        {
            lock (running) running[id] = (Stopwatch.StartNew(), budget);
        }

        public static void MeasureEnd(string id)
        {
            (Stopwatch watch, ulong budget) measure;
            lock (running)
            {
                if (!running.TryGetValue(id, out measure)) return;
                running.Remove(id);
            }
            var elapsed = (ulong)measure.watch.ElapsedMilliseconds;
            if (measure.budget > 0 && elapsed > measure.budget)
                LowLevelDebug.LogWarning("Measure:: {0} took {1} ms (budget {2} ms)", id, elapsed.ToString(), measure.budget.ToString());
            else
                LowLevelDebug.Log("Measure:: {0} took {1} ms", id, elapsed.ToString());
        }

        public static void Measure(string id, Action action)
        {
            using (new MeasureDisposable(id)) action();
        }

        public sealed class MeasureDisposable : IDisposable
        {
            private readonly string id;

            public MeasureDisposable(string id, ulong budget = 0)
            {
                this.id = id;
                MeasureStart(id, budget);
            }

            public void Dispose() => MeasureEnd(id);
        }
    }

    /// <summary>
    /// The logger TGDebug falls back to: the Unity console with the "[TG] " prefix.
    /// </summary>
    public class DefaultLoger : Logging.DefaultLogger, Logging.ILoger
    {
    }
}
