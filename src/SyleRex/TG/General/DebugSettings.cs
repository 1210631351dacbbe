/*
 * Serializable pair of debug flags, both true on a new instance.
 */
using System;

namespace SyleRex.TG.General
{
    [Serializable]
    public class DebugSettings
    {
        public bool DisableMeasuresInLive = true;
        public bool UseServerTime = true;
    }
}
