using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Model.Requests.Fingerprint;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Extensions;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Bookkeeper;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG.Mediator
{
    /// <summary>
    /// The player's account on the backend: the service clients and credentials, the save, the
    /// bookkeeper and the linked sign-ins. Login signs in (creating the player on first start),
    /// syncs the save with Vault, then loads the bookkeeper's profile and packages.
    /// </summary>
    public class BackendController : BaseController
    {
        private readonly CredentialManager credentialManager;
        private readonly SaveController saveController;
        private readonly BookkeeperController bookkeeper;
        private readonly DefferedCall retry = new DefferedCall(true, 1f, 5f, 30f);

        public BackendController(IPlayerProfile playerProfile, IEnvironmentEndpoints endpoints, string appSalt,
            LogonStrategyController logonStrategy, TraitsController traits, SystemAnalyticsController systemAnalytics)
            : base(new ClassDependency(typeof(TGLinker)))
        {
            Instance = this;
            PlayerProfile = playerProfile;
            credentialManager = new CredentialManager(settings.AppId, new IndependentClock(), traits);
            Clients = new ServiceClients(endpoints, appSalt, credentialManager, settings.General.HttpRequestTimeout, settings.AppId, logonStrategy);
            UserId = credentialManager.PrimaryId;
            saveController = new SaveController(playerProfile, Clients.Vault);
            bookkeeper = new BookkeeperController(Clients.Bookkeeper, traits, systemAnalytics);
            new SocietyController(Clients.Fingerprint, Clients.Vault, playerProfile as IPlayerProfileConverter);
            new VendorUserDataController(Clients.Fingerprint, credentialManager);
            new TGClient.Mediator.TimeController(endpoints.Vault);
            State = BackendControllerStateEnum.Inited;
        }

        public static BackendControllerStateEnum State { get; private set; }

        public static bool InitComplete => State >= BackendControllerStateEnum.Inited;

        public static BackendController Instance { get; private set; }

        public ServiceClients Clients { get; }

        public IPlayerProfile PlayerProfile { get; }

        public IPackageGetter PackageGetter => bookkeeper.PackageGetter;

        public bool IsLoginCompleted { get; private set; }

        /// <summary>
        /// onSuccess runs once the player is signed in and their save is synced; onCompletelySync
        /// once the bookkeeper is loaded too. A failed step is retried after a delay.
        /// </summary>
        public void Login(Action onSuccess, Action onCompletelySync)
        {
            Clients.Authenticate(token => OnSignedIn(onSuccess, onCompletelySync), exception =>
            {
                FlowDebug.LogWarning("BackendController:: Login failed: " + exception.Message);
                retry.Call(() => Login(onSuccess, onCompletelySync));
            });
        }

        private void OnSignedIn(Action onSuccess, Action onCompletelySync)
        {
            retry.Reset();
            UserId = credentialManager.PrimaryId;
            State = BackendControllerStateEnum.Authenticated;
            FlowDebug.Log("BackendController:: Signed in as " + UserId);
            SyncSave(() =>
            {
                IsLoginCompleted = true;
                onSuccess?.Invoke();
                bookkeeper.InitialLoadUserProfile(() => bookkeeper.InitialLoadPackages(() =>
                {
                    bookkeeper.StartProcessing();
                    State = BackendControllerStateEnum.CompletelySynced;
                    onCompletelySync?.Invoke();
                }, null), null);
            });
        }

        /// <summary>
        /// Reads the player's vault and lets the save controller reconcile it with the device's copy.
        /// </summary>
        private void SyncSave(Action onSynced)
        {
            Clients.Vault.CompositeGet(new AllPrimaryIds(new List<Guid> { UserId }), response =>
            {
                retry.Reset();
                if (response.Content != null && response.Content.TryGetValue(new VaultId(UserId), out var vault) && vault.Data != null)
                {
                    saveController.OnVaultFromServerLoaded(vault.Data, out _, out var needToSave);
                    if (vault.Payments != null && vault.Payments.Count > 0) bookkeeper.VaultPaymentsMigration(vault.Payments);
                    if (needToSave) saveController.LocalAndRemoteSave();
                }
                else if (saveController.OnVaultOnServerNotExists())
                {
                    saveController.LocalAndRemoteSave();
                }
                onSynced();
            }, exception =>
            {
                FlowDebug.LogWarning("BackendController:: Reading the save failed: " + exception.Message);
                retry.Call(() => SyncSave(onSynced));
            });
        }

        /// <summary>
        /// Saves on the device, and to Vault once signed in.
        /// </summary>
        public void SaveData()
        {
            if (State >= BackendControllerStateEnum.Authenticated) saveController.LocalAndRemoteSave();
            else saveController.LocalSave();
        }

        /// <summary>
        /// The ids of that kind linked to the player (for PRIMARY, the player's own id).
        /// </summary>
        public List<string> GetSecondaryIdentifiers(SecondaryIdType type)
        {
            var result = new List<string>();
            if (type == SecondaryIdType.PRIMARY)
            {
                if (credentialManager.PrimaryId != Guid.Empty) result.Add(credentialManager.PrimaryId.ToString());
                return result;
            }
            var ids = credentialManager.CurrentIdentity?.Identity?.Data?.SecondaryIds;
            if (ids == null) return result;
            var prefix = type.ToDescription().ToLower() + ":";
            foreach (var id in ids)
            {
                if (id.FullId != null && id.FullId.StartsWith(prefix, StringComparison.Ordinal)) result.Add(id.FullId.Substring(prefix.Length));
            }
            return result;
        }

        public bool IdentityExists(SecondaryIdType type, string id) => GetSecondaryIdentifiers(type).Contains(id);

        /// <summary>
        /// Links a sign-in to the player; key and token (Facebook) go in the id's meta.
        /// </summary>
        public void LinkSecondaryIdentity(SecondaryIdType type, string secondaryId, string key, string token, Action onSuccess, Action<Exception> onFail)
        {
            var meta = new JObject();
            if (!string.IsNullOrEmpty(key)) meta[key] = token;
            Clients.Fingerprint.BindIdentity(new FullSecondaryIdentifier(new SecondaryIdentifier(type, secondaryId, meta)),
                response => onSuccess?.Invoke(), onFail);
        }
    }
}
