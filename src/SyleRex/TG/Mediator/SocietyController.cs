/*
 * Looks up other players' public profiles in three asynchronous steps. Secondary ids of one type
 * are mapped to primary ids through the fingerprint client, the vault returns public data for
 * those ids, and each "$public" object is converted into a profile by the converter. Empty or
 * unmatched results end in onSuccess with an empty list. Failures from either service are passed
 * to onFail.
 */
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Controller;
using System;
using System.Collections.Generic;
using VaultId = SyleRex.TG.Core.Model.Responses.Vault.VaultId;

namespace SyleRex.TG.Mediator {
    public class SocietyController : BaseController {
        private StatefulFingerprintClient fingerprint;
        private StatefulVaultClient vault;
        private IPlayerProfileConverter converter;
        public SocietyController(StatefulFingerprintClient fingerprint, StatefulVaultClient vault, IPlayerProfileConverter converter)
            : base(new ClassDependency(typeof(TGSociety))) {

            this.fingerprint = fingerprint;
            this.vault = vault;
            this.converter = converter;
        }

        /// <summary>
        /// A null list fails with ArgumentNullException and an empty list returns an empty result
        /// without any network call. Ids that have no primary id, no vault entry or no "$public"
        /// value are left out of the result.
        /// </summary>
        public void GetPublicVaultData(SecondaryIdType type, List<string> secondaryIDs, Action<List<TGVaultData>> onSuccess, Action<Exception> onFail) {
            if (secondaryIDs == null) {
                onFail(new ArgumentNullException());
                return;
            }

            if (secondaryIDs.Count == 0) {
                onSuccess(new List<TGVaultData>());
                return;
            }

            var sidsFromIds = new List<SecondaryIdentifier>();
            foreach (var item in secondaryIDs) {
                sidsFromIds.Add(new SecondaryIdentifier(type, item));
            }
            GetPrimaryId(sidsFromIds, (ids) => {
                if (ids == null || ids.Count == 0) { onSuccess(new List<TGVaultData>()); return; }

                var primaryIds = new List<Guid>();
                foreach (var item in ids) {
                    // Guid.Empty marks an id that GetPrimaryId could not map, and such ids are not
                    // requested from the vault.
                    if (item.Value != Guid.Empty) {
                        primaryIds.Add(item.Value);
                    }
                }
                if (primaryIds.Count == 0) { onSuccess(new List<TGVaultData>()); return; }

                GetPublicData(primaryIds, (userdata) => {

                    if (userdata == null || userdata.Count == 0) {
                        onSuccess(new List<TGVaultData>());
                        return;
                    }

                    var listData = new List<TGVaultData>();
                    // Walks the mapping rather than userdata, so each result pairs the secondary
                    // id (Key) with its primary id (Value).
                    foreach (var item in ids) {
                        var vaultId = new VaultId(item.Value);
                        if (userdata.ContainsKey(vaultId)) {
                            var jObject = userdata[vaultId]["$public"];
                            if (jObject != null) {
                                // The as-cast yields null when "$public" is not a JSON object.
                                var profile = converter.GetProfileFromJson(jObject as Newtonsoft.Json.Linq.JObject);
                                listData.Add(new TGVaultData(item.Key, item.Value, profile));
                            }
                        }
                    }

                    onSuccess(listData);
                }, onFail);

            }, onFail);
        }

        /// <summary>
        /// Returns one entry per distinct input identifier, holding Guid.Empty when the service has
        /// no entry or a null one. A null or empty response gives an empty dictionary rather than
        /// entries holding Guid.Empty.
        /// </summary>
        public void GetPrimaryId(List<SecondaryIdentifier> sids, Action<Dictionary<SecondaryIdentifier, Guid>> callback, Action<Exception> OnFail) {
            fingerprint.MapSecondaryIds(sids, primaryIds => {
                FlowDebug.Log(nameof(SocietyController) + ":: MapSecondaryIds success!");

                if (primaryIds == null || primaryIds.Content.Count == 0) {
                    callback(new Dictionary<SecondaryIdentifier, Guid>());
                    return;
                }

                var result = new Dictionary<SecondaryIdentifier, Guid>();
                foreach (var item in sids) {
                    // Skips identifiers that compare equal to one already added, which would
                    // otherwise make Add throw.
                    if (result.ContainsKey(item)) {
                        continue;
                    }
                    var primaryId = Guid.Empty;
                    if (primaryIds.Content.ContainsKey(item) && primaryIds.Content[item] != null) {
                        primaryId = primaryIds.Content[item].Id;
                    }
                    result.Add(item, primaryId);
                }

                callback(result);

            }, fail => {
                FlowDebug.LogWarning(nameof(SocietyController) + ":: MapSecondaryIds failed.");
                OnFail(fail);
            });
        }

        /// <summary>
        /// Wraps the ids in AllPrimaryIds for a single public read and passes on the content keyed
        /// by VaultId.
        /// </summary>
        private void GetPublicData(List<Guid> primaryIds, Action<Dictionary<VaultId, Newtonsoft.Json.Linq.JObject>> callback, Action<Exception> onFail) {
            var allIds = new AllPrimaryIds(primaryIds);
            vault.PublicGet(allIds, success => {
                FlowDebug.Log(nameof(SocietyController) + ":: PublicGet success!");
                callback(success.Content);
            }, fail => {
                FlowDebug.LogWarning(nameof(SocietyController) + ":: PublicGet fail! " + fail.Message);
                onFail(fail);
            });
        }
    }
}
