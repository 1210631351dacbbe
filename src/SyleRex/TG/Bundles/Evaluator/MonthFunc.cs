/*
 * Returns the calendar month of its DateTime argument as an integer, from 1 for January to 12 for
 * December.
 */
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class MonthFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Month";

        public MonthFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var time = ExpressionsHelper.GetDateTime(arguments[0]);
            return new Int64Variable(time.Month);
        }
    }
}
