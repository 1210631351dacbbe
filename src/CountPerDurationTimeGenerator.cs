/*
 * Produces event times at a rate of Count per Seconds. It fills a queue with Count random times
 * inside one window, sorts them ascending, and refills the queue when it runs dry.
 */
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

[System.Serializable]
public class CountPerDurationTimeGenerator : ITimeGenerator
{
    [Tooltip("How many times to occur")]
    public int Count;

    [Tooltip("Per how many seconds")]
    public int Seconds;

    private Queue<float> times = new Queue<float>();
    private float lastBaseTime = -1;
    private List<float> unorderedTimes = new List<float>();

    public float GenerateNextTime()
    {
        if (!times.Any())
        {
            GenerateDistribution();
        }
        return times.Dequeue();
    }

    public void Initialize()
    {
        times.Clear();
        lastBaseTime = -1;

        GenerateDistribution();
    }

    private void GenerateDistribution()
    {
        // Later windows start no earlier than Seconds after the previous base time. With Count 3
        // and Seconds 10 at time 5, the three times land in 5..15.
        float baseTime = lastBaseTime > 0 ? Mathf.Max(Time.time, lastBaseTime + Seconds) : Time.time;

        unorderedTimes.Clear();
        for (int i = 0; i < Count; i++)
        {
            unorderedTimes.Add(baseTime + Random.Range(0f, Seconds));
        }

        foreach (var f in unorderedTimes.OrderBy(f => f))
        {
            times.Enqueue(f);
        }
        lastBaseTime = Time.time;
    }
}
