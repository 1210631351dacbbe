/*
 * Keeps a saved list of purchasable packages for the store the app is currently running on, and
 * refreshes it from bundled data, a package server and the platform's product catalogue. The
 * constructor loads saved state and replaces it with bundled packages when those are newer.
 * Otherwise it only recomputes store ids. RetrievePackages asks the server for a timestamp and
 * downloads the full list only when the remote one is later. UpdateStoreInfo then marks packages
 * available and copies localized prices from the catalogue. Every change to State clears the
 * cached TGStore and calls Save, so GetApiStore rebuilds from current data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Controller;

using UnityEngine.Purchasing;

namespace  SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class OctopusStoreController : ControllerWithSaveCoroutine<StoreState>, IPackageGetter
    {
        /// <summary>
        /// Round-trip style timestamp with UTC offset, used only in log messages that compare local
        /// and remote UpdatedAt values.
        /// </summary>
        private const string DateTimeLogFormat = "yyyy-MM-ddTHH:mm:sszzz";

        private readonly PackageServiceClient packageService;
        private readonly Store currentStore;
        /// <summary>
        /// Optional hook that rewrites each raw store id before it is stored. It is read once here,
        /// so changing TGPayments later has no effect on this instance.
        /// </summary>
        private readonly StoreIdentifierPolicyDelegate customIdentifierPolicy;

        /// <summary>
        /// Nullable snapshot built from State by GetApiStore. It is reset to null after each state
        /// mutation so it never outlives the data it was built from.
        /// </summary>
        private TGStore? cachedApiStore;

        public OctopusStoreController(PackageServiceClient service) : base(TGFilesPaths.User.StorePackages, true)
        {
            customIdentifierPolicy = TGPayments.CustomStoreIdentifierPolicy;
            currentStore = settings.Services.Store.GetCurrentStore();
            packageService = service;

            Load(new StoreState(), true);

            // Bundled packages win when the saved state is older than their timestamp. Newly seen
            // bundled packages are forced available because no catalogue check has run for them
            // yet.
            if (State.UpdatedAt < settings.Services.Store.BundledPackagesUpdateTime)
            {
                StoreDebug.Log($"{GetType().Name}:: Downloaded packages are older than bundled. Saving bundled packages to local state.");
                MeasureController.MeasureStart("GetBundledStorePackages()");
                var bundledPackages = settings.Services.Store.GetBundledStorePackages();
                MeasureController.MeasureEnd("GetBundledStorePackages()");
                MeasureController.MeasureStart("SetPackages()");
                SetPackages(settings.Services.Store.BundledPackagesUpdateTime, bundledPackages, true);
                MeasureController.MeasureEnd("SetPackages()");
            }
            else
            {
                // State is recent enough, but ids are still recomputed because the current store
                // or the identifier policy may differ from when the state was saved.
                UpdatePackageIds();
            }

            if (State.Packages.Count == 0)
            {
                StoreDebug.Log($"{GetType().Name}:: Local packages are not exists. ");
            }
            else
            {
                LogPackages();
            }
        }

        private void LogPackages()
        {
            // Returns early so the string is not built when logging is off.
            if (!StoreDebug.Debug.LogEnable)
            {
                return;
            }

            var packagesInfo = new StringBuilder();
            packagesInfo.AppendLine($"{GetType().Name}:: Local packages:");
            foreach (var pair in State.Packages)
            {
                packagesInfo.AppendFormat(
                    "{0}: {1} ({2})\n",
                    pair.Value.Package.Name,
                    pair.Value.StoreSpecificId,
                    pair.Value.IsAvailableToPurchase ? "available" : "not available"
                );
            }
            StoreDebug.Log(packagesInfo.ToString());
        }

        private void UpdatePackageIds()
        {
            // Ids are collected first and removed after the loop, because removing from a
            // Dictionary while enumerating it throws InvalidOperationException.
            var packagesForDelete = new List<Guid>();

            foreach (var pair in State.Packages)
            {
                // PackageContainer is a reference type, so the recomputed id is written straight
                // into the stored container. A package whose store has no id, or whose policy call
                // throws, is dropped.
                if (!TryGetStoreIdentifier(pair.Value.Package, out pair.Value.StoreSpecificId))
                {
                    packagesForDelete.Add(pair.Key);
                }
            }

            if (packagesForDelete.Count > 0)
            {
                foreach (var id in packagesForDelete)
                {
                    State.Packages.Remove(id);
                }

                // State is saved only when at least one package was dropped.
                Save();
            }

            ClearCachedStore();
        }

        /// <summary>
        /// Rebuilds State.Packages from the given list and carries localized data and availability
        /// over from the previous dictionary by package id. Example: old {A available}, new [A, B]
        /// keeps A available; B gets forceAvailableToPurchase, which is false for downloads.
        /// </summary>
        private void SetPackages(DateTime updatedAt, List<MultiStorePackage> packages, bool forceAvailableToPurchase = false)
        {
            State.UpdatedAt = updatedAt;
            var old = State.Packages;
            State.Packages = new Dictionary<Guid, PackageContainer>(packages.Count);

            foreach (var package in packages)
            {
                if (!TryGetStoreIdentifier(package, out var storeId))
                {
                    continue;
                }

                var container = new PackageContainer
                {
                    Package = package,
                    StoreSpecificId = storeId,
                };

                if (old.TryGetValue(package.Id.Id, out var oldPackage))
                {
                    container.LocalizedPackage = oldPackage.LocalizedPackage;
                    container.IsAvailableToPurchase = oldPackage.IsAvailableToPurchase;
                }
                else
                {
                    container.IsAvailableToPurchase = forceAvailableToPurchase;
                }

                // On duplicate ids the first occurrence is kept and later ones are logged and
                // skipped.
                if (State.Packages.ContainsKey(package.Id.Id))
                {
                    StoreDebug.LogError($"{GetType().Name}:: Package with id {package.Id.Id} already existed");
                    continue;
                }

                State.Packages.Add(package.Id.Id, container);
            }

            ClearCachedStore();
            Save();
        }

        /// <summary>
        /// Returns false when the package has no entry for the current store or the policy throws.
        /// Callers treat false as grounds to exclude the package.
        /// </summary>
        private bool TryGetStoreIdentifier(MultiStorePackage package, out string storeId)
        {
            if (!package.StoreID.TryGetValue(currentStore, out storeId))
            {
                StoreDebug.LogWarning($"{GetType().Name}:: Package \"{package.Name}\" ({package.Id.Id}) does not have id for store: \"{currentStore}\"");
                return false;
            }

            if (customIdentifierPolicy != null)
            {
                try
                {
                    storeId = customIdentifierPolicy.Invoke(storeId);
                }
                catch (Exception ex)
                {
                    StoreDebug.LogError($"{GetType().Name}:: Custom store identifier policy \"{customIdentifierPolicy.GetType().FullName}\" threw exception: \"{ex.Message}\" for value: \"{storeId}");
                    return false;
                }
            }

            return true;
        }

        public Store GetStore()
        {
            // Asks settings on every call, unlike currentStore, which was captured once in the
            // constructor and is used for id lookup.
            return settings.Services.Store.GetCurrentStore();
        }

        private void ClearCachedStore()
        {
            cachedApiStore = null;
        }

        public TGStore GetApiStore()
        {
            // Returns the cached value if present. Otherwise it builds a TGStore from State,
            // stores it and returns it.
            return cachedApiStore ?? (cachedApiStore = new TGStore(State)).Value;
        }

        public void UpdateStoreInfo(ProductCollection productCollection)
        {
            // A null or empty catalogue marks every package unavailable, and State.IsoCurrencyCode
            // is left unchanged.
            if (productCollection == null || productCollection.all.Length == 0)
            {
                DisableAllPackages();
                return;
            }

            // The currency code comes from the first product only, and is applied to the whole
            // state.
            State.IsoCurrencyCode = productCollection.all[0].metadata.isoCurrencyCode;

            foreach (var pair in State.Packages)
            {
                var container = pair.Value;
                // Packages are matched to catalogue products by their store-specific id, not by
                // package id.
                var product = productCollection.WithID(container.StoreSpecificId);

                if (product != null && product.availableToPurchase)
                {
                    container.LocalizedPackage.LocalizedTitle = product.metadata.localizedTitle;
                    container.LocalizedPackage.LocalizedDescription = product.metadata.localizedDescription;
                    container.LocalizedPackage.LocalizedPriceString = product.metadata.localizedPriceString;
                    // The decimal price is scaled to cents and truncated by the cast, e.g. 4.99
                    // gives 499 and 0.999 gives 99.
                    container.LocalizedPackage.LocalizedPriceCents = (int)(product.metadata.localizedPrice * 100);
                    container.IsAvailableToPurchase = true;
                }
                else
                {
                    StoreDebug.LogWarning($"{GetType().Name}:: Package \"{container.Package.Name}\" ({container.StoreSpecificId}) does not found in store");
                    container.IsAvailableToPurchase = false;
                }
            }

            ClearCachedStore();
            Save();
        }

        private void DisableAllPackages()
        {
            StoreDebug.LogWarning($"{GetType().Name}:: Remote store does not contains products.");

            // Nothing is saved when there are no packages.
            if (State.Packages.Count == 0)
            {
                return;
            }

            foreach (var pair in State.Packages)
            {
                pair.Value.IsAvailableToPurchase = false;
            }

            ClearCachedStore();
            Save();
        }

        /// <summary>
        /// Two-step refresh. Check only returns a timestamp, and Retrieve runs only if that
        /// timestamp is newer than State.UpdatedAt. Each outcome ends in exactly one callback:
        /// onSuccess with State, or onFail.
        /// </summary>
        public void RetrievePackages(Action<StoreState> onSuccess, Action<Exception> onFail)
        {
            packageService.Check(
                onSuccess: response =>
                {
                    OnRetrievePackagesSuccess(response, onSuccess, onFail);
                },
                onFailure: ex =>
                {
                    OnRetrievePackagesTransportFailed(ex, onFail);
                }
            );
        }

        private void OnRetrievePackagesSuccess(PackageService.OutCheck response, Action<StoreState> onSuccess, Action<Exception> onFail)
        {
            if (response is PackageService.OutCheck.AppPackagesCheck appPackagesCheck)
            {
                // Both timestamps are converted to UTC so values with different offsets compare
                // correctly.
                if (State.UpdatedAt.ToUniversalTime() < appPackagesCheck.Value.UpdatedAt.ToUniversalTime())
                {
                    StoreDebug.Log(
                        $"{GetType().Name}:: New packages available ({State.UpdatedAt.ToString(DateTimeLogFormat)} < {appPackagesCheck.Value.UpdatedAt.ToString(DateTimeLogFormat)}). Download started."
                    );

                    DownloadLastPackages(onSuccess, onFail);
                }
                else
                {
                    StoreDebug.Log(
                        $"{GetType().Name}:: Local packages have same or newer \"UpdatedAt\" value than remote ({State.UpdatedAt.ToString(DateTimeLogFormat)} >= {appPackagesCheck.Value.UpdatedAt.ToString(DateTimeLogFormat)}). Ignore downloading of packages."
                    );

                    onSuccess?.Invoke(State);
                }
            }
            else
            {
                // Any response other than AppPackagesCheck is cast to CommonFailure, and the cast
                // throws if it is some other type.
                var commonFailureCheck = (PackageService.OutCheck.CommonFailure)response;
                OnRetrievePackagesFailed(commonFailureCheck.Value.Message, commonFailureCheck.Value.Code, onFail);
            }
        }

        private void DownloadLastPackages(Action<StoreState> onSuccess, Action<Exception> onFail)
        {
            packageService.Retrieve(
                onSuccess: retrieve =>
                {
                    OnInternalRetrievePackagesSuccess(retrieve, onSuccess, onFail);
                },
                onFailure: ex =>
                {
                    OnRetrievePackagesTransportFailed(ex, onFail);
                }
            );
        }

        private void OnInternalRetrievePackagesSuccess(
            PackageService.OutRetrieve response, Action<StoreState> onSuccess, Action<Exception> onFail)
        {
            if (response is PackageService.OutRetrieve.AppPackages appPackages)
            {
                // The timestamp is compared again on the downloaded data, since it comes from a
                // separate request.
                if (State.UpdatedAt.ToUniversalTime() < appPackages.Value.UpdatedAt.ToUniversalTime())
                {
                    // An empty list is refused when the setting is on. The old packages and old
                    // UpdatedAt stay, so the next check will try to download again.
                    if (settings.Services.Store.IgnoreZeroNumberOfPackages && appPackages.Value.All.Count == 0)
                    {
                        StoreDebug.LogError($"{GetType().Name}:: \"IgnoreZeroNumberOfPackages\" is enabled and server returned zero count of packages.");
                    }
                    else
                    {
                        StoreDebug.Log(
                            $"{GetType().Name}:: Downloaded packages ({appPackages.Value.UpdatedAt.ToString(DateTimeLogFormat)}) are newer than local packages ({State.UpdatedAt.ToString(DateTimeLogFormat)}). Save downloaded packages to store state."
                        );

                        MeasureController.MeasureStart($"{nameof(OctopusStoreController)}.{nameof(SetPackages)}()");
                        // Downloaded packages not seen before start unavailable until
                        // UpdateStoreInfo confirms them in the catalogue.
                        SetPackages(appPackages.Value.UpdatedAt, appPackages.Value.All);
                        MeasureController.MeasureEnd($"{nameof(OctopusStoreController)}.{nameof(SetPackages)}()");

                        LogPackages();
                    }
                }
                else
                {
                    StoreDebug.Log(
                        $"{GetType().Name}:: Downloaded packages have the same \"UpdatedAt\" value as local state ({State.UpdatedAt.ToString(DateTimeLogFormat)}).Ignore downloaded packages."
                    );
                }

                // onSuccess runs even when the download was ignored or refused, with State
                // unchanged in those cases.
                onSuccess?.Invoke(State);
            }
            else
            {
                var commonFailure = (PackageService.OutRetrieve.CommonFailure)response;
                OnRetrievePackagesFailed(commonFailure.Value.Message, commonFailure.Value.Code, onFail);
            }
        }

        private void OnRetrievePackagesFailed(string message, sbyte code, Action<Exception> onFail)
        {
            // Server-reported failures are wrapped in a bookkeeper exception. The numeric code
            // appears only in the log.
            var exception = new CommonFailureBookkeeperException(message);

            BookkeeperDebug.LogError($"{GetType().Name}: Can't retrieve packages. Code: {code}. Error: \"{message}\"");
            onFail?.Invoke(exception);
        }

        private void OnRetrievePackagesTransportFailed(Exception ex, Action<Exception> onFail)
        {
            BookkeeperDebug.LogWarning($"StorePackagesController: Can't retrieve packages. Error: \"{ex.Message}\"");
            // Transport errors are passed to onFail as they are, without wrapping.
            onFail?.Invoke(ex);
        }

        public PackageContainer GetPackageById(Guid id)
        {
            // Returns null for an unknown id rather than throwing.
            return State.Packages.TryGetValue(id, out var package) ? package : null;
        }
    }
}
