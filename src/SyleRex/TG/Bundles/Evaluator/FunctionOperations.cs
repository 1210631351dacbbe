/*
 * Defines numeric and string functions that expressions call by name. Each is a FunctionInfo whose
 * ComputeResult reads its arguments by position through ExpressionsHelper and wraps the result in
 * a new variable. Numeric readers accept Int64Variable or Float64Variable and string readers need
 * StringVariable; a missing or wrongly typed argument throws, and ExpressionExecutor logs that and
 * returns null. None of these functions checks the argument count.
 */
using System;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class PowFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Pow";

        public PowFunc() : base(IDENTIFIER) { }

        /// <summary>
        /// The first argument is read only as an Int64Variable and used as the base, and the second
        /// is a numeric exponent of either type; Pow(2, 0.5) gives about 1.414, while a
        /// Float64Variable base throws.
        /// </summary>
        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            var exp = ExpressionsHelper.GetInt64(structure[0]);
            var val = ExpressionsHelper.GetNumber(structure[1]);
            return new Float64Variable(Math.Pow(exp, val));
        }
    }

    public class PowfFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Powf";

        public PowfFunc() : base(IDENTIFIER) { }

        /// <summary>
        /// Either argument may be integer or floating, so Powf(2.5, 2) gives 6.25.
        /// </summary>
        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            var f = ExpressionsHelper.GetNumber(structure[0]);
            var val = ExpressionsHelper.GetNumber(structure[1]);

            return new Float64Variable(Math.Pow(f, val));
        }
    }

    public class RoundFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Round";

        public RoundFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Math.Round sends midpoints to the even neighbour, so 2.5 gives 2 and 3.5 gives 4,
            // and the result is narrowed to a long.
            return new Int64Variable((long)Math.Round(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class SinFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Sin";

        public SinFunc() : base(IDENTIFIER) { }

        /// <summary>
        /// The trigonometric functions take and return angles in radians, so Sin(1.5708) is close
        /// to 1.
        /// </summary>
        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            return new Float64Variable(Math.Sin(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class SinhFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Sinh";

        public SinhFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            return new Float64Variable(Math.Sinh(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class SqrtFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Sqrt";

        public SqrtFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // A negative argument gives NaN rather than an exception, because Math.Sqrt returns
            // NaN for it.
            return new Float64Variable(Math.Sqrt(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class TanFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Tan";

        public TanFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            return new Float64Variable(Math.Tan(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class TanhFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Tanh";

        public TanhFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            return new Float64Variable(Math.Tanh(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class TruncFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Trunc";

        public TruncFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Truncation moves toward zero, so 2.7 gives 2 and -2.7 gives -2.
            return new Int64Variable((long)Math.Truncate(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class ContainsFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Contains";

        public ContainsFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var original = ExpressionsHelper.GetString(arguments[0]);
            var compareWith = ExpressionsHelper.GetString(arguments[1]);

            // string.Contains compares ordinally, like the explicit comparisons in StartsWith and
            // EndsWith, so "ABC" does not contain "b".
            return new BoolVariable(original.Contains(compareWith));
        }
    }

    public class EndsWithFunc : FunctionInfo
    {
        public const string IDENTIFIER = "EndsWith";

        public EndsWithFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var original = ExpressionsHelper.GetString(arguments[0]);
            var compareWith = ExpressionsHelper.GetString(arguments[1]);

            return new BoolVariable(original.EndsWith(compareWith, StringComparison.Ordinal));
        }
    }

    public class LowerFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Lower";

        public LowerFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var original = ExpressionsHelper.GetString(arguments[0]);
            
            // ToLower without arguments follows the current culture, so some letters convert
            // differently between cultures; Upper behaves the same way.
            return new StringVariable(original.ToLower());
        }
    }

    public class StartsWithFunc : FunctionInfo
    {
        public const string IDENTIFIER = "StartsWith";

        public StartsWithFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var original = ExpressionsHelper.GetString(arguments[0]);
            var compareWith = ExpressionsHelper.GetString(arguments[1]);

            // An empty second argument always matches, so StartsWith(s, "") is true for any string
            // s.
            return new BoolVariable(original.StartsWith(compareWith, StringComparison.Ordinal));
        }
    }

    public class UpperFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Upper";

        public UpperFunc() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable[] arguments)
        {
            var original = ExpressionsHelper.GetString(arguments[0]);

            return new StringVariable(original.ToUpper());
        }
    }
}
