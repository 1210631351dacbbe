/*
 * Returns the weekday of a DateTime argument as an integer in the .NET DayOfWeek numbering, where
 * Sunday is 0 and Saturday is 6.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class DayOfWeekFunc : FunctionInfo
    {
        public const string IDENTIFIER = "DayOfWeek";

        public DayOfWeekFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var time = ExpressionsHelper.GetDateTime(arguments[0]);

            return new Int64Variable((long)time.DayOfWeek);
        }
    }
}
