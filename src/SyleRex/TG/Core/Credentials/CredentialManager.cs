/*
 * Keeps the user's credentials (identity, keys, current JWT and last known vault version) in one
 * UserCredentials record, loaded and saved through a PersistenceManager built from the credentials
 * path and the app id string. Each server response passes through CatchState, which syncs the
 * clock, takes in new identities, tokens and vault versions, and then saves once.
 * HandleHttpException clears either the token or the whole record on authorization errors. Status
 * reduces the record to one of three states, and reading it drops an expired token as a side
 * effect. Token updates copy the JWT's country and city into device traits, and identity updates
 * refresh profile traits.
 */
using System;
using System.Net;
using IRT.Transport.Authorization;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Tools;
using SyleRex.TG.Core.Model.Responses.Vault;
using VaultDict = System.Collections.Generic.Dictionary<SyleRex.TG.Core.Model.Responses.Vault.VaultId,
    SyleRex.TG.Core.Model.Responses.Vault.CompositeGetData>;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Tools.JWT;

namespace SyleRex.TG.Core.Credentials
{
    public sealed class CredentialManager
    {
        /// <summary>
        /// The record starts empty, so Status is NoCredentials until LoadCredentials or a response
        /// fills it.
        /// </summary>
        public CredentialManager(Guid AppId, IndependentClock independentClock, TraitsController traitsController)
        {
            this.independentClock = independentClock;
            this.traitsController = traitsController;
            appId = AppId;
            localCredentials = new PersistenceManager(TGFilesPaths.User.Credentials, appId.ToString(), false);
            credentials = new UserCredentials();
        }

        public System.Collections.Generic.Dictionary<string, VendorUserData> VendorData
        {
            get
            {
                // Each link of the chain may be missing, so any null along it gives null instead
                // of throwing.
                if (credentials != null && credentials.CurrentIdentity != null && credentials.CurrentIdentity.Identity != null && credentials.CurrentIdentity.Identity.Data != null)
                    return credentials.CurrentIdentity.Identity.Data.VendorUserData;

                return null;
            }
        }

        public CredentialsStatus Status 
        {
            // The checks run in order, and the order matters: HasAllCredentialsValid reads
            // HasValidToken, which clears an expired token and saves. By the time
            // HasAllCredentialsWithOutdatedToken reads it again, it sees no token and reports
            // TokenOutdated.
            get
            {
                if (!HasIdentity)
                {
                    return CredentialsStatus.NoCredentials;
                }

                if (HasAllCredentialsValid)
                {
                    return CredentialsStatus.HasAllCredentials;
                }

                if (HasAllCredentialsWithOutdatedToken)
                {
                    return CredentialsStatus.TokenOutdated;
                }
                // Reached only if HasIdentity holds and the two token checks above disagree.
                throw new TGException("Inconsistent client state");
            }
        }

        public void LoadCredentials()
        {
            // Replaces the whole in-memory record with the one Load outputs, so anything set
            // before this call is dropped.
            localCredentials.Load(new UserCredentials(), out credentials, true, true);
        }

        public string Jwt
        {
            get { return credentials.CurrentJwt; }
        }

        public string Key
        {
            get { return credentials.CurrentKey; }
        }

        public Guid PrimaryId
        {
            get { return credentials.CurrentPrimaryId; }
        }

        public FullIdentity CurrentIdentity
        {
            get { return credentials.CurrentIdentity; }
        }

        public Guid LastKnownVaultVersion
        {
            get { return credentials.LastKnownVaultVersion; }
        }

        #region For return

        private bool HasIdentity
        {
            // An identity needs all three: a non-empty app id, a non-empty primary id and a key. A
            // token is not needed, so a user with an expired JWT still counts as having an
            // identity.
            get { return appId != Guid.Empty && credentials.CurrentPrimaryId != Guid.Empty && credentials.CurrentKey != null; }
        }

        private bool HasValidToken
        {
            get
            {
                if (credentials == null || credentials.JwtIdentity == null)
                {
                    return false;
                }

                // Compares the token's exp claim with the clock that CatchState keeps in step with
                // the server's serverTime, not with the device clock.
                if (JsonWebToken.CheckExperation(credentials.JwtIdentity.Exp, IndependentClock.ReliableUtcNow))
                {
                    return true;
                }

                // An expired token is cleared and saved right away, so later reads skip the expiry
                // check and go straight to the null branch.
                InvalidateToken();
                return false;
            }
        }

        private bool HasAllCredentialsWithOutdatedToken
        {
            get { return HasIdentity && !HasValidToken; }
        }

        public bool HasAllCredentialsValid
        {
            get { return HasIdentity && HasValidToken; }
        }

        #endregion

        #region IUpdatableAuthMethod

        /// <summary>
        /// Replaces the record with an empty one; the InvalidateToken call that follows is what
        /// saves that empty record.
        /// </summary>
        public void Invalidate()
        {
            credentials = new UserCredentials();
            InvalidateToken();
        }

        public void InvalidateToken()
        {
            // Clears only the token fields; the identity, keys and vault version are kept, so
            // Status becomes TokenOutdated rather than NoCredentials.
            credentials.CurrentJwt = null;
            credentials.JwtIdentity = null;
            SaveCredentials();
        }

        private void SaveCredentials()
        {
            localCredentials.Save(credentials);
        }

        /// <summary>
        /// Takes the already decoded identity as given. Both overloads end in InternalUpdate, which
        /// reads JwtIdentity, so the identity must not be null.
        /// </summary>
        public void Update(string jwt, TokenIdentity identity,  bool serializeOnDisk = true)
        {
            credentials.CurrentJwt = jwt;
            credentials.JwtIdentity = identity;
            InternalUpdate(serializeOnDisk);
        }

        public void Update(string jwt, bool serializeOnDisk = true)
        {
            credentials.CurrentJwt = jwt;
            // Decodes the claims from the JWT string itself, for callers that only have the raw
            // token.
            credentials.JwtIdentity = JsonWebToken.ReadJwt<TokenIdentity>(jwt);
            InternalUpdate(serializeOnDisk);
        }

        private void InternalUpdate(bool serializeOnDisk = true)
        { 
            // Country and city are copied independently. Whichever part, or its code or name, is
            // null is skipped, and the existing trait is left as it was.
            if (credentials.JwtIdentity.GeoData != null)
            {
                if (credentials.JwtIdentity.GeoData.Country != null && credentials.JwtIdentity.GeoData.Country.Code != null)
                {
                    traitsController.SetStringTrait("$Device.Country", credentials.JwtIdentity.GeoData.Country.Code, UpdateTraitType.OverrideIfExists);
                }
                if (credentials.JwtIdentity.GeoData.City != null && credentials.JwtIdentity.GeoData.City.Name != null)
                {
                    traitsController.SetStringTrait("$Device.City", credentials.JwtIdentity.GeoData.City.Name, UpdateTraitType.OverrideIfExists);
                }
            }
            
            // CatchState passes false because it saves once at its end after all its updates.
            if (serializeOnDisk)
                SaveCredentials();
        }
        #endregion

        #region IPersistable

        /// <summary>
        /// Handles every response in a fixed order: server time, then full identity, then partial
        /// identity, then token, then vault version. It saves a single time at the end, even when
        /// nothing changed.
        /// </summary>
        public void CatchState<R>(TGResponse<R> response)
        {
            var meta = response.HttpResponse.Content.Meta;
            if (meta != null)
            {
                // The server time is read only when the response carries meta. It is parsed as ISO
                // text and pushed into the shared IndependentClock that HasValidToken reads.
                var serverTime = meta["serverTime"];
                if (serverTime != null)
                {
                    var timeAsString = serverTime.ToString();
                    independentClock.SetServerTime(TimeUtils.ParseIso(timeAsString));
                }
            }

            if (response.Content is FullIdentity)
            {
                // The cast through object is needed because R is a generic type parameter and
                // cannot be cast straight to FullIdentity.
                var identity = (FullIdentity) (object) response.Content;

                // A response for a different user wipes the stored record first, so keys and vault
                // version from the old user never carry over to the new one.
                if (CurrentIdentity != null && identity.Identity.Id != CurrentIdentity.Identity.Id)
                {
                    Invalidate();
                }

                credentials.Keys = identity.Keys;
                credentials.CurrentIdentity = identity;
                var primaryId = identity.Identity.Id;
                // The key is taken only if the key map has an entry for the identity's own id.
                // Otherwise CurrentKey keeps its old value, which after an Invalidate is the empty
                // default.
                if (credentials.Keys.ContainsKey(primaryId))
                {
                    credentials.CurrentKey = credentials.Keys[primaryId];
                }

                UpdateContexts();
            }

            if (response.Content is Identity)
            {
                var identity = (Identity)(object)response.Content;
                // Updates the identity part of the existing FullIdentity, so a FullIdentity must
                // have been received or loaded before.
                credentials.CurrentIdentity.SetIdentity(identity);
                UpdateContexts();
            }


            // A token that equals the stored one is skipped, which avoids rewriting device traits
            // on every response.
            if (response.Jwt != null && 
                credentials.CurrentJwt != response.Jwt)
            {
                Update(response.Jwt, response.TokenIdentity, false);
            }

            if (response.Content is WithVaultVersion)
            {
                var version = (response.Content as WithVaultVersion).GetVersion();
                SetLastVaultVersion(version);
            }

            // CompositeGetResponse derives from this dictionary type, so its responses match too.
            // Only the entry for the user's own primary id sets the version; other vaults in the
            // map are ignored.
            if (credentials.CurrentPrimaryId != Guid.Empty && response.Content is VaultDict)
            {
                var vaultDict = response.Content as VaultDict;
                var primaryVaultId = new VaultId(credentials.CurrentPrimaryId);
                if (vaultDict.TryGetValue(primaryVaultId, out var data))
                {
                    SetLastVaultVersion(data.Version);
                }
            }

            SaveCredentials();
        }

        private void SetLastVaultVersion(Guid lastVersion)
        {
            credentials.LastKnownVaultVersion = lastVersion;
            LowLevelDebug.Log("CredentialManager:: Got new vault version: {0}", lastVersion.ToString());
        }

        private void UpdateContexts()
        {
            traitsController.SetBoolTrait("$Profile.FacebookConnected", credentials.CurrentIdentity.FbConnected, UpdateTraitType.OverrideIfExists);
            traitsController.SetBoolTrait("$Profile.HasEmail", credentials.CurrentIdentity.EmailConnected, UpdateTraitType.OverrideIfExists);

            // InstalledAt is written once and never overwritten. Once it has a value, only the two
            // profile traits above are refreshed.
            if (traitsController.GetDateTimeTrait("$General.InstalledAt").HasValue)
            {
                return;
            }
            if (credentials.CurrentIdentity.Identity.Apps != null)
            {
                // The entry for this app gives the first login time. If it is missing, a warning
                // is logged and the creation-time fallback below is tried.
                var currentApp = credentials.CurrentIdentity.Identity.Apps.Find(x => x.AppId == appId);
                if (currentApp == null)
                {
                    LowLevelDebug.LogWarning("Credential Manager:: Can't find current app data in user identity for getting context \"$General.InstalledAt\"");
                }
                else
                {
                    traitsController.SetDateTimeTrait("$General.InstalledAt", currentApp.FirstLoginAt, UpdateTraitType.OverrideIfExists);
                    return;
                }
            }

            // Creation time stands in for install time only when this same app created the
            // identity.
            if (credentials.CurrentIdentity.Identity.CreatedByApp == appId)
            {
                traitsController.SetDateTimeTrait("$General.InstalledAt", credentials.CurrentIdentity.Identity.CreatedAt, UpdateTraitType.OverrideIfExists);
            }
            else
            {
                LowLevelDebug.LogWarning("Credential Manager:: Identity created by a different app. Cannot get context \"$General.InstalledAt\"");
            }
        }

        #endregion
        
        
        /// <summary>
        /// A raw 403 or a handled PERMISSION_DENIED drops only the token, so the next call can log
        /// in again by primary id. An InconsistentPrimaryRead failure wipes the whole identity. Any
        /// other error leaves the credentials alone.
        /// </summary>
        public void HandleHttpException(HttpException httpException)
        {
            if (httpException is UnhandledHttpException)
            {
                var unhandled = (UnhandledHttpException) httpException;
                var webExceprtion = unhandled.InnerException as WebException;
                if (webExceprtion != null)
                {
                    var webResponse = webExceprtion.Response as System.Net.HttpWebResponse;
                    if (webResponse != null)
                    {
                        var statusCode = webResponse.StatusCode;

                        if (statusCode == HttpStatusCode.Forbidden)
                        {
                            InvalidateToken();
                        }
                    }
                }
            }
            else if (httpException is HandledHttpException)
            {
                var handled = (HandledHttpException) httpException;

                if (handled.Code == ExceptionCode.PERMISSION_DENIED)
                {
                    InvalidateToken();
                }
                else
                {
                    if (IsIdentityBroken(handled))
                    {
                        Invalidate();
                    }
                }
            }
        }

        private bool IsIdentityBroken(HandledHttpException exception)
        {
            if (exception.Failures == null) return false;
            for (int i = 0; i < exception.Failures.Count; i++)
            {
                // Matches by substring, so any failure class whose name contains
                // InconsistentPrimaryRead counts.
                if (exception.Failures[i].Class.Contains("InconsistentPrimaryRead"))
                {
                    return true;
                }
            }
            return false;
        }

        #region Fields

        private readonly IndependentClock independentClock;
        private readonly TraitsController traitsController;
        private readonly BasePersistenceManager localCredentials;
        /// <summary>
        /// Not readonly, because LoadCredentials and Invalidate replace the whole object.
        /// </summary>
        private UserCredentials credentials;

        private readonly Guid appId;

        #endregion
    }
}
