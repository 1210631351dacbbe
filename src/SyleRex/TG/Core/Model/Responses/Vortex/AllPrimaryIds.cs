/*
 * Holds a user's primary id plus a list of additional identifiers, built either empty, from a
 * single list or from an id and a list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyleRex.TG.Extensions;

namespace SyleRex.TG.Core.Model.Responses.Vortex
{
    public class AllPrimaryIds : ModelBase
    {
        public AllPrimaryIds()
        {
            AdditionalIdentifiers = new List<Guid>();
        }

        /// <summary>
        /// The list must hold at least one id, since index 0 is read at once. For [a, b, c], Id
        /// becomes a and AdditionalIdentifiers becomes a new list [b, c]. For [a] the extra list is
        /// empty.
        /// </summary>
        public AllPrimaryIds(List<Guid> identifiers)
        {
            Id = identifiers[0];
            if (identifiers.Count > 1)
            {
                AdditionalIdentifiers = identifiers.GetRange(1, identifiers.Count - 1);
            }
            else
            {
                AdditionalIdentifiers = new List<Guid>();
            }
        }

        public AllPrimaryIds(Guid id, List<Guid> additionalIdentifiers)
        {
            Id = id;
            // Stores the passed list itself, so later changes to it by the caller show here.
            AdditionalIdentifiers = additionalIdentifiers;
        }


        [JsonProperty("id")]
        public Guid Id;

        [JsonProperty("additionalIdentifiers")]
        public List<Guid> AdditionalIdentifiers;
    }
}
