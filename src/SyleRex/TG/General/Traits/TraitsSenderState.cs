/*
 * Persisted record of trait values last sent successfully, keyed by name, and the time the last
 * dispatch was recorded.
 */
using SyleRex.TG.Mediator.Controller;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyleRex.TG.General.Traits
{
    public class TraitsSenderState : BaseControllerState
    {
        [JsonProperty("SentContext")]
        public Dictionary<string, AbstractVariable> SentTraits = new Dictionary<string, AbstractVariable>();
        public DateTime LastTimeOfDispatch;
    }
}
