/*
 * Handles buff data responses by first running the base handling, then invoking at once every
 * listener registered for that response's buff type; null entries in the listener list are
 * skipped.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class InstantBuffHandler : BuffHandlerBase
{
    public InstantBuffHandler(IBuffable buffableClient)
        : base(buffableClient) {}
    
    ~InstantBuffHandler() {}
    
    protected override void OnGetBuffDataResponse(BuffDataResponse buffDataResponse)
    {
        base.OnGetBuffDataResponse(buffDataResponse);
        
        if (_listeners.ContainsKey(buffDataResponse.BuffType))
        {
            var listenerList = _listeners[buffDataResponse.BuffType];
            for (int i = 0; i < listenerList.Count; i++)
                listenerList[i]?.Invoke(buffDataResponse);
        }
    }
}
