/*
 * Returns the calendar year of its DateTime argument as an integer, taken as given, with no time
 * zone conversion.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class YearFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Year";
        public YearFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var time = ExpressionsHelper.GetDateTime(arguments[0]);
            return new Int64Variable(time.Year);
        }
    }
}
