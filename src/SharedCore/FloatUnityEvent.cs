/*
 * A UnityEvent with a float argument, serializable so Unity can store it.
 */
using System;
using UnityEngine.Events;

namespace SharedCore
{
    [Serializable]
    public class FloatUnityEvent : UnityEvent<float>
    {
    }
}
