/*
 * Parses a string argument into a 64-bit integer with long.Parse; text such as "3.0" throws
 * FormatException, and values beyond the long range throw OverflowException.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class ParseIntFunc : FunctionInfo
    {
        public const string IDENTIFIER = "ParseInt";

        public ParseIntFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            var str = ExpressionsHelper.GetString(structure[0]);
            
            return new Int64Variable(long.Parse(str));
        }
    }
}
