/*
 * Parses a string argument as a double in the current culture's format, so "1.5" may fail or read
 * differently where a comma marks decimals; failure throws.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class ParseDoubleFunc : FunctionInfo
    {
        public const string IDENTIFIER = "ParseDouble";

        public ParseDoubleFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            var str = ExpressionsHelper.GetString(structure[0]);

            return new Float64Variable(double.Parse(str));
        }
    }
}
