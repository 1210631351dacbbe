/*
 * A UnityEvent with an int argument, serializable so Unity can store it.
 */
using System;
using UnityEngine.Events;

namespace SharedCore
{
    [Serializable]
    public class IntUnityEvent : UnityEvent<int>
    {
    }
}
