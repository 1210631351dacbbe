using System;
using UnityEngine;

namespace SharedCore.FiniteStateMachine
{
    /// <summary>
    /// The identity of a state: a unique id (kept as text, as Unity serializes it; made on first
    /// read when empty) and the Messenger message that asks the machine to enter the state.
    /// </summary>
    [Serializable]
    public class StateData
    {
        [SerializeField]
        private string _uniqueId;

        public string Message;

        public Guid UniqueId
        {
            get
            {
                if (string.IsNullOrEmpty(_uniqueId))
                    _uniqueId = Guid.NewGuid().ToString();
                return new Guid(_uniqueId);
            }
        }

        public bool UniqueIdEquals(StateData other)
        {
            return other != null && UniqueId == other.UniqueId;
        }
    }
}
