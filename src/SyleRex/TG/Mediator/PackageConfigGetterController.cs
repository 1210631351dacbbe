/*
 * Resolves a package id stored in config into a TGPackage that wraps the container returned by
 * IPackageGetter. GetEntity throws for an unknown package, while TryGetEntity returns false for a
 * missing id or an unknown package. It registers the same three class dependencies as the flow
 * getter, under the name "packageConfigGetter".
 */
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Mediator.Bookkeeper;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Mediator
{
    using IVariableStorage = SyleRex.TG.Bundles.IVariableStorage;

    public class PackageConfigGetterController : BaseConfigEntityGetter<TGPackage>
    {
        private readonly IPackageGetter packageGetter;

        public PackageConfigGetterController(IPackageGetter packageGetter) : base(
            new ClassDependency("packageConfigGetter", typeof(TGConfig)),
            new ClassDependency("packageConfigGetter", typeof(TGConfigNode)),
            new ClassDependency("packageConfigGetter", typeof(TGBaseGameEvent)))
        {
            this.packageGetter = packageGetter;
        }

        public override TGPackage GetEntity(string path, IVariableStorage storage)
        {
            // The storage resolves the path relative to itself; e.g. a ConfigNode prefixes the
            // path with its own relative path.
            var id = storage.GetPackageId(path);
            var packageContainer = packageGetter.GetPackageById(id);

            if (packageContainer == null)
            {
                throw new TGNotFoundValueException(StringUtils.Format(
                    "Package with id \"{0}\"doesn't exists (config path: \"{1}\").", id.ToString(), path));
            }

            // A new wrapper is created on each call.
            return new TGPackage(packageContainer);
        }

        public override bool TryGetEntity(string path, IVariableStorage storage, out TGPackage package)
        {
            package = default(TGPackage);
            // The getter is called only when an id exists; otherwise the container stays null and
            // the result is false.
            var packageContainer = storage.TryGetPackageId(path, out var id) ? packageGetter.GetPackageById(id) : null;
            if (packageContainer != null) package = new TGPackage(packageContainer);
            return packageContainer != null;
        }
    }
}
