/*
 * Numeric functions for the expression evaluator. Each subclass registers under the identifier it
 * passes to the base constructor. ComputeResult turns an array of already-evaluated argument
 * variables into a new result variable. Each function reads its arguments by position and wraps a
 * System.Math call or the % operator, so callers can treat them all through ComputeResult. The
 * result is an Int64Variable or a Float64Variable depending on the function.
 */
using System;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public abstract class FunctionInfo : BaseOperatorInfo
    {
        /// <summary>
        /// Arguments arrive by position; the implementations here read index 0, and FmodFunc also
        /// reads index 1.
        /// </summary>
        public abstract AbstractVariable ComputeResult(AbstractVariable[] arguments);

        protected FunctionInfo(string name) : base(name)
        {
        }
    }
    
    public class AbsFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Abs";

        public AbsFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Only the first argument is used; any further entries are ignored.
            var arg = structure[0];
            // Integer input keeps its integer type, so Abs(-3) yields Int64 3. Every other type
            // goes through GetFloat64 and returns a Float64, so -2.5 gives 2.5.
            if (arg.Type == VariableType.Int)
            {
                // Math.Abs on a long throws OverflowException for long.MinValue, whose positive
                // value does not fit in Int64.
                return new Int64Variable(Math.Abs(ExpressionsHelper.GetInt64(arg)));
            }

            return new Float64Variable(Math.Abs(ExpressionsHelper.GetFloat64(arg)));
        }
    }

    public class AcosFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Acos";

        public AcosFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Math.Acos returns NaN for inputs outside [-1, 1]; the result is in radians.
            return new Float64Variable(Math.Acos(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class AsinFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Asin";

        public AsinFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // As with Acos, values outside [-1, 1] give NaN; results are radians within [-π/2,
            // π/2].
            return new Float64Variable(Math.Asin(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class AtanFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Atan";

        public AtanFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // The result is in radians within (-π/2, π/2).
            return new Float64Variable(Math.Atan(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class CeilFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Ceil";

        public CeilFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Rounds toward positive infinity before the cast, so 2.1 gives 3 and -1.5 gives -1,
            // returned as an integer variable rather than a float.
            return new Int64Variable((long)Math.Ceiling(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class CosFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Cos";

        public CosFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // The argument is taken as radians.
            return new Float64Variable(Math.Cos(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class CoshFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Cosh";

        public CoshFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            return new Float64Variable(Math.Cosh(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class ExpFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Exp";

        public ExpFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Large inputs overflow to positive infinity rather than throwing.
            return new Float64Variable(Math.Exp(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class FabsFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Fabs";

        public FabsFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Unlike AbsFunc, the result is a Float64 even for integer input, so Fabs(-3) gives
            // 3.0.
            return new Float64Variable(Math.Abs(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class FloorFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Floor";

        public FloorFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Rounds toward negative infinity, so -1.5 gives -2 and 2.9 gives 2, returned as
            // Int64.
            return new Int64Variable((long)Math.Floor(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class FmodFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Fmod";

        public FmodFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // C# % on doubles keeps the sign of the dividend: -7 % 3 gives -1 and 7 % -3 gives 1.
            // A zero divisor gives NaN.
            return new Float64Variable(ExpressionsHelper.GetNumber(structure[0]) % ExpressionsHelper.GetNumber(structure[1]));
        }
    }

    public class Log10Func : FunctionInfo
    {
        /// <summary>
        /// The expression name "Log" maps to the base-10 logarithm, while "Ln" below maps to the
        /// natural logarithm.
        /// </summary>
        public const string IDENTIFIER = "Log";

        public Log10Func() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Log10(100) is 2; zero gives negative infinity and negative inputs give NaN.
            return new Float64Variable(Math.Log10(ExpressionsHelper.GetNumber(structure[0])));
        }
    }

    public class LogFunc : FunctionInfo
    {
        public const string IDENTIFIER = "Ln";

        public LogFunc() : base(IDENTIFIER)
        {
        }

        public override AbstractVariable ComputeResult(AbstractVariable[] structure)
        {
            // Math.Log is base e, so Log(e) is 1; zero and negative inputs behave as in Log10Func.
            return new Float64Variable(Math.Log(ExpressionsHelper.GetNumber(structure[0])));
        }
    }
}
