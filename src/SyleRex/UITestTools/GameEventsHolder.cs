using System;
using System.Collections.Generic;
using UnityEngine;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Game event bundles kept as an asset (Resources "ArchivedEvents"), so a test can install an
    /// event without downloading it.
    /// </summary>
    public class GameEventsHolder : ScriptableObject
    {
        [Serializable]
        public class ArchivedFile
        {
            public string Location;
            public byte[] Bytes;
        }

        [Serializable]
        public class ArchivedEvent
        {
            public int Id;
            public LimitedTimeEventAssistant.EventType Type;
            public List<ArchivedFile> Files = new List<ArchivedFile>();
        }

        public List<ArchivedEvent> Events = new List<ArchivedEvent>();
    }
}
