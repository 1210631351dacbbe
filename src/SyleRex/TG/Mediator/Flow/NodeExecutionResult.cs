/*
 * Pairs the flow node that ran with the transition it produced.
 */
using SyleRex.TG.Bundles.Flow;

namespace SyleRex.TG.Mediator.Flow
{
    public struct NodeExecutionResult
    {
        public Node ExecutedNode;
        public Transition Output;
    }
}
