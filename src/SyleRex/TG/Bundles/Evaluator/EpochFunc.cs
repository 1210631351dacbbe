/*
 * Converts a DateTime argument to whole seconds since the Unix epoch held in theBeginningOfTime,
 * moving it to UTC first; ToUniversalTime treats an Unspecified kind as local time.
 */
using System;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class EpochFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Epoch";
        private static readonly DateTime theBeginningOfTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public EpochFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var utcTime = ExpressionsHelper.GetDateTime(arguments[0]).ToUniversalTime();
            // The cast drops fractional seconds toward zero, so 90.9 seconds past the epoch gives
            // 90, and earlier times give negative counts.
            var epochTime = (long)utcTime.Subtract(theBeginningOfTime).TotalSeconds;
            return new Int64Variable(epochTime);
        }
    }
}
