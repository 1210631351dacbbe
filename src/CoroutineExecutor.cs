using UnityEngine;

/// <summary>
/// Runs coroutines for objects that may be disabled or destroyed while they run; made on first
/// use and kept across scene loads.
/// </summary>
public class CoroutineExecutor : MonoBehaviour
{
    private static CoroutineExecutor _instance;

    public static CoroutineExecutor Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("CoroutineExecutor");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<CoroutineExecutor>();
            }
            return _instance;
        }
    }
}
