/*
 * Registered under the name Day, it returns the day of the year of its DateTime argument, from 1
 * to 366, so February 1 gives 32.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class DayOfYearFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Day";

        public DayOfYearFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var time = ExpressionsHelper.GetDateTime(arguments[0]);
            
            return new Int64Variable(time.DayOfYear);
        }
    }
}
