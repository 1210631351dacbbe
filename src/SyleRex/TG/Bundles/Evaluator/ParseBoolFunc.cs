/*
 * Parses a string argument with bool.Parse, which accepts True or False in any case, with
 * surrounding whitespace; other text throws FormatException and the evaluation yields null.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class ParseBoolFunc : FunctionInfo
    {
        public const string IDENTIFIER = "ParseBool";

        public ParseBoolFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            var str = ExpressionsHelper.GetString(structure[0]);

            return new BoolVariable(bool.Parse(str));
        }
    }
}
