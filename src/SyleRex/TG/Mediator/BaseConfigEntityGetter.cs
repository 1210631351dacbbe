/*
 * Base for controllers that resolve an entity of type T at a config path from a variable storage,
 * either returned directly or through TryGetEntity with a success flag; dependencies go to
 * BaseController.
 */
using SyleRex.TG.Bundles;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator
{
    using IVariableStorage = SyleRex.TG.Bundles.IVariableStorage;

    public abstract class BaseConfigEntityGetter<T> : BaseController
    {
        public abstract T GetEntity(string path, IVariableStorage storage);
        public abstract bool TryGetEntity(string path, IVariableStorage storage, out T package);

        protected BaseConfigEntityGetter(params ClassDependency[] dependencies) : base(
            dependencies)
        {
        }
    }
}
