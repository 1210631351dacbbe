/*
 * Parses a string argument with DateTime.Parse under the current culture; the kind of the result
 * follows the text, so a string without a zone marker yields an Unspecified kind.
 */
using System;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class ParseTimeFunc : FunctionInfo
    {
        public const string IDENTIFIER = "ParseTime";

        public ParseTimeFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            var str = ExpressionsHelper.GetString(structure[0]);
            
            var utcTime = DateTime.Parse(str);
            
            return new DateTimeVariable(utcTime);
        }
    }
}
