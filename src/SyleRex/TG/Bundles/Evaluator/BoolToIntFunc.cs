/*
 * Maps a Boolean argument to an integer, true to 1 and false to 0; a first argument that is not a
 * BoolVariable makes the cast throw.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class BoolToIntFunc : FunctionInfo
    {
        public const string IDENTIFIER = "BoolToInt";

        public BoolToIntFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            return new Int64Variable(ExpressionsHelper.GetBool(structure[0]) ? 1 : 0);
        }
    }
}
