/*
 * Defines the binary operators of the expression evaluator. Each takes two values that are already
 * computed and gives a new one. The base class holds three shared rules that the operators choose
 * from: Compare for equality and ordering, Arithmetic for numbers and Logic for booleans. Only Xor
 * and Plus add cases of their own. Results are always new Int64Variable, Float64Variable,
 * BoolVariable or StringVariable objects, and the operands are left unchanged.
 */
using System;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    /// <summary>
    /// An operator of two operands. Int with Int stays Int; a Double on either side gives Double.
    /// Operand types an operator does not take throw, and the expression then fails.
    /// </summary>
    public abstract class BinaryOperatorInfo : BaseOperatorInfo
    {
        protected BinaryOperatorInfo(string name) : base(name) { }

        public abstract AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right);

        protected static bool IsNumber(AbstractVariable variable) => variable.Type == VariableType.Int || variable.Type == VariableType.Double;

        protected static bool BothInt(AbstractVariable left, AbstractVariable right) => left.Type == VariableType.Int && right.Type == VariableType.Int;

        /// <summary>
        /// The exception is returned for the caller to throw. For example, "-" on a String and an
        /// Int gives: "-" does not support String and Int.
        /// </summary>
        protected Exception Unsupported(AbstractVariable left, AbstractVariable right) =>
            new Exception("\"" + Name + "\" does not support " + left.Type + " and " + right.Type + ".");

        /// <summary>
        /// Numbers, strings (ordinal) and dates compare; a negative answer means left is smaller.
        /// </summary>
        protected int Compare(AbstractVariable left, AbstractVariable right)
        {
            if (IsNumber(left) && IsNumber(right))
            {
                // Two Ints compare exactly as long values. This keeps 9007199254740993 above
                // 9007199254740992, although the two are the same number as a double.
                if (BothInt(left, right)) return ExpressionsHelper.GetInt64(left).CompareTo(ExpressionsHelper.GetInt64(right));
                var difference = ExpressionsHelper.GetNumber(left) - ExpressionsHelper.GetNumber(right);
                // With a Double on either side, a difference smaller than DOUBLE_TOLERANCE counts
                // as equal, so Int 1 and Double 1.0 are equal. Otherwise the sign of the
                // difference is the answer.
                return Math.Abs(difference) < ExpressionsHelper.DOUBLE_TOLERANCE ? 0 : Math.Sign(difference);
            }
            // Different non-number types throw, so "1" == 1 fails instead of giving false.
            if (left.Type != right.Type) throw Unsupported(left, right);
            switch (left.Type)
            {
                // Ordinal comparison uses character codes, so "B" is smaller than "a" (66 against
                // 97) and no culture rules apply.
                case VariableType.String: return string.CompareOrdinal(ExpressionsHelper.GetString(left), ExpressionsHelper.GetString(right));
                // Both sides are converted to UTC first, so a Local and a Utc value for the same
                // instant are equal. ToUniversalTime treats an Unspecified value as local.
                case VariableType.DateTime: return ExpressionsHelper.GetDateTime(left).ToUniversalTime().CompareTo(ExpressionsHelper.GetDateTime(right).ToUniversalTime());
                // false orders before true.
                case VariableType.Boolean: return ExpressionsHelper.GetBool(left).CompareTo(ExpressionsHelper.GetBool(right));
            }
            throw Unsupported(left, right);
        }

        protected AbstractVariable Arithmetic(AbstractVariable left, AbstractVariable right, Func<long, long, long> onInts, Func<double, double, double> onDoubles)
        {
            if (!IsNumber(left) || !IsNumber(right)) throw Unsupported(left, right);
            // Only two Ints stay whole. A Double on either side turns both operands into doubles,
            // so 1 + 0.5 gives Double 1.5.
            return BothInt(left, right)
                ? (AbstractVariable)new Int64Variable(onInts(ExpressionsHelper.GetInt64(left), ExpressionsHelper.GetInt64(right)))
                : new Float64Variable(onDoubles(ExpressionsHelper.GetNumber(left), ExpressionsHelper.GetNumber(right)));
        }

        protected AbstractVariable Logic(AbstractVariable left, AbstractVariable right, Func<bool, bool, bool> operation)
        {
            // Both sides are already values when this runs, so && and || never skip the right
            // operand here.
            if (left.Type != VariableType.Boolean || right.Type != VariableType.Boolean) throw Unsupported(left, right);
            return new BoolVariable(operation(ExpressionsHelper.GetBool(left), ExpressionsHelper.GetBool(right)));
        }
    }

    public class BinaryAnd : BinaryOperatorInfo
    {
        public BinaryAnd() : base("&&") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => Logic(left, right, (a, b) => a && b);
    }

    public class BinaryOr : BinaryOperatorInfo
    {
        public BinaryOr() : base("||") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => Logic(left, right, (a, b) => a || b);
    }

    public class BinaryXor : BinaryOperatorInfo
    {
        public BinaryXor() : base("^") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right)
        {
            // Two Ints combine bit by bit: 6 ^ 3 gives 5 (110 xor 011 is 101). Two Booleans use
            // logical xor, and any other pair throws.
            if (BothInt(left, right)) return new Int64Variable(ExpressionsHelper.GetInt64(left) ^ ExpressionsHelper.GetInt64(right));
            return Logic(left, right, (a, b) => a ^ b);
        }
    }

    public class BinaryEquals : BinaryOperatorInfo
    {
        public BinaryEquals() : base("==") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => new BoolVariable(Compare(left, right) == 0);
    }

    public class BinaryNotEquals : BinaryOperatorInfo
    {
        public BinaryNotEquals() : base("!=") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => new BoolVariable(Compare(left, right) != 0);
    }

    public class BinaryBigger : BinaryOperatorInfo
    {
        public BinaryBigger() : base(">") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => new BoolVariable(Compare(left, right) > 0);
    }

    public class BinaryBiggerOrEquals : BinaryOperatorInfo
    {
        public BinaryBiggerOrEquals() : base(">=") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => new BoolVariable(Compare(left, right) >= 0);
    }

    public class BinaryLower : BinaryOperatorInfo
    {
        public BinaryLower() : base("<") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => new BoolVariable(Compare(left, right) < 0);
    }

    public class BinaryLowerOrEquals : BinaryOperatorInfo
    {
        public BinaryLowerOrEquals() : base("<=") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => new BoolVariable(Compare(left, right) <= 0);
    }

    /// <summary>
    /// Adds numbers; with a string on either side, joins the two as text.
    /// </summary>
    public class BinaryPlus : BinaryOperatorInfo
    {
        public BinaryPlus() : base("+") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right)
        {
            if (left.Type == VariableType.String || right.Type == VariableType.String)
                return new StringVariable(Text(left) + Text(right));
            return Arithmetic(left, right, (a, b) => a + b, (a, b) => a + b);
        }

        private static string Text(AbstractVariable variable) =>
            variable.Type == VariableType.String ? ExpressionsHelper.GetString(variable) : variable.GetJsonToken()?.ToString();
    }

    public class BinaryMinus : BinaryOperatorInfo
    {
        public BinaryMinus() : base("-") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => Arithmetic(left, right, (a, b) => a - b, (a, b) => a - b);
    }

    public class BinaryMultiply : BinaryOperatorInfo
    {
        public BinaryMultiply() : base("*") { }

        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => Arithmetic(left, right, (a, b) => a * b, (a, b) => a * b);
    }

    /// <summary>
    /// Int by Int divides whole numbers (7 / 2 gives 3); dividing an Int by zero throws.
    /// </summary>
    public class BinaryDivide : BinaryOperatorInfo
    {
        public BinaryDivide() : base("/") { }

        /// <summary>
        /// A Double divided by zero follows IEEE rules and gives infinity or NaN instead of
        /// throwing.
        /// </summary>
        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => Arithmetic(left, right, (a, b) => a / b, (a, b) => a / b);
    }

    public class BinaryDivideRemainder : BinaryOperatorInfo
    {
        public BinaryDivideRemainder() : base("%") { }

        /// <summary>
        /// The result takes the sign of the left side, so -7 % 2 gives -1. Int % 0 throws as
        /// division does, while Double % 0 gives NaN.
        /// </summary>
        public override AbstractVariable ComputeResult(AbstractVariable left, AbstractVariable right) => Arithmetic(left, right, (a, b) => a % b, (a, b) => a % b);
    }
}
