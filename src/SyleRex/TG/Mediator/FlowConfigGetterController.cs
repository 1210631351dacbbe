/*
 * Resolves a flow id stored in config into the TGFlow object held by FlowsController. GetEntity
 * throws when the flow is unknown, while TryGetEntity reports a missing id or an unknown flow as
 * false. The base receives three class dependencies named "flowConfigGetter", on TGConfig,
 * TGConfigNode and TGBaseGameEvent.
 */
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator
{
    using IVariableStorage = SyleRex.TG.Bundles.IVariableStorage;

    public class FlowConfigGetterController : BaseConfigEntityGetter<TGFlow>
    {
        private readonly FlowsController flowsController;

        public FlowConfigGetterController(FlowsController flowsController) 
            : base(new ClassDependency("flowConfigGetter", typeof(TGConfig)),
                new ClassDependency("flowConfigGetter", typeof(TGConfigNode)),
                new ClassDependency("flowConfigGetter", typeof(TGBaseGameEvent)))
        {
            this.flowsController = flowsController;
        }

        public override TGFlow GetEntity(string path, IVariableStorage storage)
        {
            var id = storage.GetFlowId(path);
            var flow = flowsController.GetFlowById(id);

            if (flow == null)
            {
                // The message names both the id and the config path, so an unknown flow can be
                // traced to its setting.
                throw new TGNotFoundValueException(StringUtils.Format(
                    "Flow with id \"{0}\"doesn't exists (config path: \"{1}\").", id.ToString(), path));
            }

            return flow;
        }

        public override bool TryGetEntity(string path, IVariableStorage storage, out TGFlow flow)
        {
            flow = null;
            // The flow lookup runs only when the id was found, so the default id is never looked
            // up.
            if (storage.TryGetFlowId(path, out var id))
            {
                flow = flowsController.GetFlowById(id);
            }

            return flow != null;
        }
    }
}
