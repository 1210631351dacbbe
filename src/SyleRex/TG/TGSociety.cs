using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG {
    /// <summary>
    /// These calls require only init, not login, unlike linking in TGLinker.
    /// </summary>
    public static class TGSociety {
        [UsedImplicitly]
        private static SocietyController controller;
        
        /// <summary>
        /// Get user data by his primary id: list of friends, settings and etc.
        /// </summary>
        /// <param name="ids">users ids</param>
        /// <param name="idType">ids type</param>
        /// <param name="onSuccess">Callback runs if request completed successfully.</param>
        /// <param name="onFail">Callback runs if request failed.</param>
        public static void GetUsersData(List<string> ids, SecondaryIdType idType, Action<List<TGVaultData>> onSuccess, Action<Exception> onFail) {
            // Before init, the checker gets the wrapped onFail and no request is sent.
            if (!SdkStateChecker.CheckInitComplete("get user data", onFail.Wrap())) return;

            controller.GetPublicVaultData(idType, ids, onSuccess.Wrap(), onFail.Wrap());
        }
        
        /// <summary>
        /// Get primary id
        /// </summary>
        /// <param name="fbId">Facebook Ids</param>
        /// <param name="onSuccess">Callback runs if request completed successfully.</param>
        /// <param name="onFail">Callback runs if request failed.</param>
        public static void GetPrimaryIdByFb(string fbId, Action<Guid> onSuccess, Action<Exception> onFail) {
            if (!SdkStateChecker.CheckInitComplete("get primary id by fb", onFail.Wrap())) return;

            var sid = new SecondaryIdentifier(SecondaryIdType.IDP_FACEBOOK, fbId);
            
            // The result is looked up by the same sid instance. If the result has no entry
            // matching sid, the indexer throws KeyNotFoundException inside the success callback.
            controller.GetPrimaryId(new List<SecondaryIdentifier> {sid}, dictionary => onSuccess.Call(dictionary[sid]), onFail.Wrap());
        }
        
        public static void GetPrimaryIdByFb(List<string> fbId, Action<Dictionary<string ,Guid>> onSuccess, Action<Exception> onFail) {
            if (!SdkStateChecker.CheckInitComplete("get primary id by fb", onFail.Wrap())) return;
            
            var ids = new List<SecondaryIdentifier>();
            
            // A null fbId list throws NullReferenceException here, before any request is sent.
            foreach (var s in fbId) {
                ids.Add(new SecondaryIdentifier(SecondaryIdType.IDP_FACEBOOK, s));    
            }
            
            controller.GetPrimaryId(ids, result => {
                    var dictionary = new Dictionary<string, Guid>();
                    foreach (var kvp in result) {
                        // Keys become plain Facebook id strings. Add throws ArgumentException if
                        // two result entries carry the same Id.
                        dictionary.Add(kvp.Key.Id, kvp.Value);    
                    }
                    
                    // Ids that are missing from the controller's result are simply absent from the
                    // dictionary.
                    onSuccess.Call(dictionary);
                }, onFail.Wrap());
        }
    }
}
