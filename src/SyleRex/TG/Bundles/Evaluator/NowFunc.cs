/*
 * Ignores its arguments and returns IndependentClock.ReliableNow as a DateTime;
 * ExpressionBasedOnlyOnTraits marks any tree containing this call as not trait-based.
 */
using SyleRex.TG.Core.Utils;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class NowFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Now";

        public NowFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            return new DateTimeVariable(IndependentClock.ReliableNow);
        }
    }
}
