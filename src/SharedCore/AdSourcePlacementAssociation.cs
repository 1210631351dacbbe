/*
 * Serializable pairing of an ad source with a placement key and a separate develop placement key.
 */
using System;
using UnityEngine;

namespace SharedCore
{
    [Serializable]
    public class AdSourcePlacementAssociation
    {
        public AdSource Source;
        public string PlacementKey;
        public string DevelopPlacementKey;
    }
}
