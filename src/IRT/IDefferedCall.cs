/*
 * Call takes an Action callback; Cancel and Reset take no arguments.
 */
using System;

namespace IRT
{
    public interface IDefferedCall
    {
        void Call(Action callback);
        void Cancel();
        void Reset();
    }
}
