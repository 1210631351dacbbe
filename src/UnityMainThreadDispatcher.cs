using System;
using System.Collections;
using System.Collections.Concurrent;
using UnityEngine;

/// <summary>
/// Runs work handed over from other threads on the main thread, in its next Update.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
    private static UnityMainThreadDispatcher _instance;

    /// <summary>
    /// The dispatcher of the scene; made (and kept across scene loads) on first use.
    /// </summary>
    public static UnityMainThreadDispatcher Instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<UnityMainThreadDispatcher>();
            if (_instance == null)
            {
                var go = new GameObject("UnityMainThreadDispatcher");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<UnityMainThreadDispatcher>();
            }
        }
        return _instance;
    }

    /// <summary>
    /// Thread-safe; the action runs once a dispatcher updates.
    /// </summary>
    public static void Post(Action action)
    {
        _queue.Enqueue(action);
    }

    public void Enqueue(Action action)
    {
        Post(action);
    }

    public void Enqueue(IEnumerator routine)
    {
        Post(() => StartCoroutine(routine));
    }

    private void Update()
    {
        Action action;
        while (_queue.TryDequeue(out action))
            action();
    }
}
