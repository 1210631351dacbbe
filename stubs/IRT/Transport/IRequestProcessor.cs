// Stands in for the IRT runtime: what runs a prepared web request for the Unity transport and reports its outcome.
using System;
using UnityEngine.Networking;

namespace IRT.Transport
{
    public interface IRequestProcessor
    {
        void ProcessRequest(UnityWebRequest request, Action<UnityWebRequestResult> callback);
    }
}
