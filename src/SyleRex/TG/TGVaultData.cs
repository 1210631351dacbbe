/*
 * Holds a Guid primary id, a SecondaryIdentifier and an IPlayerProfile in readonly fields, which
 * are set once in the constructor and not reassigned afterwards.
 */
using System;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Json;

namespace SyleRex.TG
{
    public class TGVaultData
    {
        public readonly SecondaryIdentifier SecondaryId;
        public readonly Guid PrimaryId;
        public readonly IPlayerProfile Profile;

        public TGVaultData(SecondaryIdentifier secondaryId, Guid primaryId, IPlayerProfile profile)
        {
            SecondaryId = secondaryId;
            PrimaryId = primaryId;
            Profile = profile;
        }
    }
}
