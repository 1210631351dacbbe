/*
 * Serializable controller state with user-defined and system trait maps keyed by trait name, plus
 * a version number for the user traits.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.General.Traits
{
    public class TraitsControllerState : BaseControllerState
    {
        /// <summary>
        /// The JSON key differs from the field name, and changing it would stop earlier saved state
        /// from being read back.
        /// </summary>
        [JsonProperty("Custom")]
        public Dictionary<string, AbstractVariable> UserTraits = new Dictionary<string, AbstractVariable>();

        [JsonProperty("System")]
        public Dictionary<string, AbstractVariable> SystemTraits = new Dictionary<string, AbstractVariable>();

        [JsonProperty("SendedContextValues")]
        [Obsolete("Stores in \"TraitsSenderState\"")]
        public Dictionary<string, AbstractVariable> SentContext = new Dictionary<string, AbstractVariable>();

        [JsonProperty("LastCustomContextVersion")]
        public long LastUserTraitsVersion;

        /// <summary>
        /// It has no JsonProperty, so Newtonsoft serializes it under its own field name.
        /// </summary>
        [Obsolete("Stores in \"TraitsSenderState\"")]
        public DateTime LastTimeOfDispatch;
    }
}
