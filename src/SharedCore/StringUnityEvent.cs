/*
 * A UnityEvent carrying a string; the concrete Serializable subclass lets Unity serialize it in
 * the Inspector.
 */
using System;
using UnityEngine.Events;

namespace SharedCore
{
    [Serializable]
    public class StringUnityEvent : UnityEvent<string>
    {
    }
}
