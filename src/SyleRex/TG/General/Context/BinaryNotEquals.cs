/*
 * Defines the binary operators (comparison, arithmetic, logical) and the named functions of a
 * small expression language over ContextValue, plus the IsNum helper. Each operator works in two
 * phases: EvaluateResultType runs the base type check and reports the result type without reading
 * values, and ComputeResult produces the value. ComputeResult takes the ContextValue returned by
 * the base call and overwrites its Type and Value. Functions follow the same two-phase pattern
 * through FunctionInfo, whose base methods check the argument count and each argument's exact type
 * before a subclass sets the result.
 */
using System;

namespace SyleRex.TG.General.Context
{
    public class BinaryNotEquals : BinaryOperatorInfo
    {
        public BinaryNotEquals() : base("!=")
        {
        }

        /// <summary>
        /// Each get builds a new array, so changing one result cannot affect later calls. Of the
        /// comparison operators here, only NotEquals lists Boolean.
        /// </summary>
        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new ContextValueType[]
                {
                    ContextValueType.Int, ContextValueType.Double, ContextValueType.Boolean, ContextValueType.DateTime,
                    ContextValueType.String
                };
            }
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            // If ArgsSame rejects the pair of types, this throws before any value is read, and the
            // message names both types.
            if (!ArgsSame(left.Type, right.Type))
                throw new Exception("NotEquals do not support " + left.Type + " and " + right.Type + " type");
            ret.Type = ContextValueType.Boolean;

            // Numbers are compared by absolute difference against DoubleTolerance, so two values
            // closer than that count as equal and give false. Strings use C#'s ordinal !=, and
            // booleans and dates use plain inequality. Any other type reaching this chain throws
            // ArgumentOutOfRangeException.
            if (left.Type == ContextValueType.Int || left.Type == ContextValueType.Double)
                ret.Value = Math.Abs(left.NumberValue - right.NumberValue) > DoubleTolerance;
            else if (left.Type == ContextValueType.String)
                ret.Value = left.GetString() != right.GetString();
            else if (left.Type == ContextValueType.Boolean)
                ret.Value = (left.GetBool() != right.GetBool());
            else if (left.Type == ContextValueType.DateTime)
                ret.Value = left.GetDateTime() != right.GetDateTime();
            else
                throw new
                    ArgumentOutOfRangeException();

            return ret;
        }

        /// <summary>
        /// The base check runs first. The result type is then Boolean whatever the operand types
        /// are.
        /// </summary>
        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Boolean;
        }
    }

    public class BinaryLower : BinaryOperatorInfo
    {
        public BinaryLower() : base("<")
        {
        }

        /// <summary>
        /// Boolean is absent from every ordering operator, so booleans can only be tested for
        /// inequality here.
        /// </summary>
        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new ContextValueType[]
                {ContextValueType.Int, ContextValueType.Double, ContextValueType.DateTime, ContextValueType.String};
            }
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Boolean;
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            if (!ArgsSame(left.Type, right.Type))
                throw new Exception("NotEquals do not support " + left.Type + " and " + right.Type + " type");
            ret.Type = ContextValueType.Boolean;

            // Strings are ordered by UTF-16 code units through CompareOrdinal, not by culture.
            // "apple" < "banana" is true, and "Zebra" < "apple" is also true because 'Z' (90)
            // sorts before 'a' (97). Numbers are compared directly, with no tolerance.
            if (left.Type == ContextValueType.Int || left.Type == ContextValueType.Double)
                ret.Value = left.NumberValue < right.NumberValue;
            else if (left.Type == ContextValueType.String)
                ret.Value = string.CompareOrdinal(left.GetString(), right.GetString()) < 0;
            else if (left.Type == ContextValueType.DateTime)
                ret.Value = left.GetDateTime() < right.GetDateTime();
            else
                throw
                    new ArgumentOutOfRangeException();

            return ret;
        }
    }

    public class BinaryBigger : BinaryOperatorInfo
    {
        public BinaryBigger() : base(">")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new ContextValueType[]
                {ContextValueType.Int, ContextValueType.Double, ContextValueType.DateTime, ContextValueType.String};
            }
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Boolean;
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            if (!ArgsSame(left.Type, right.Type))
                throw new Exception("NotEquals do not support " + left.Type + " and " + right.Type + " type");
            ret.Type = ContextValueType.Boolean;

            // This mirrors BinaryLower with the comparison flipped. With ordinal strings, "apple"
            // > "Zebra" is true because 'a' (97) is above 'Z' (90).
            if (left.Type == ContextValueType.Int || left.Type == ContextValueType.Double)
                ret.Value = left.NumberValue > right.NumberValue;
            else if (left.Type == ContextValueType.String)
                ret.Value = string.CompareOrdinal(left.GetString(), right.GetString()) > 0;
            else if (left.Type == ContextValueType.DateTime)
                ret.Value = left.GetDateTime() > right.GetDateTime();
            else
                throw
                    new ArgumentOutOfRangeException();

            return ret;
        }
    }

    public class BinaryBiggerOrEquals : BinaryOperatorInfo
    {
        public BinaryBiggerOrEquals() : base(">=")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new ContextValueType[]
                {ContextValueType.Int, ContextValueType.Double, ContextValueType.DateTime, ContextValueType.String};
            }
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Boolean;
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            if (!ArgsSame(left.Type, right.Type))
                throw new Exception("NotEquals do not support " + left.Type + " and " + right.Type + " type");
            ret.Type = ContextValueType.Boolean;

            // Unlike NotEquals, this compares numbers exactly, with no DoubleTolerance. A
            // difference of one rounding step therefore decides the result, while NotEquals would
            // treat the two values as equal.
            if (left.Type == ContextValueType.Int || left.Type == ContextValueType.Double)
                ret.Value = left.NumberValue >= right.NumberValue;
            else if (left.Type == ContextValueType.String)
                ret.Value = string.CompareOrdinal(left.GetString(), right.GetString()) >= 0;
            else if (left.Type == ContextValueType.DateTime)
                ret.Value = left.GetDateTime() >= right.GetDateTime();
            else
                throw
                    new ArgumentOutOfRangeException();

            return ret;
        }
    }

    public class BinaryLowerOrEquals : BinaryOperatorInfo
    {
        public BinaryLowerOrEquals() : base("<=")
        {
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Boolean;
        }

        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new ContextValueType[]
                {
                    ContextValueType.Int, ContextValueType.Double, ContextValueType.DateTime, ContextValueType.String
                };
            }
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            if (!ArgsSame(left.Type, right.Type))
                throw new Exception("NotEquals do not support " + left.Type + " and " + right.Type + " type");
            ret.Type = ContextValueType.Boolean;

            // For strings, CompareOrdinal returns 0 only for identical code-unit sequences, so "a"
            // <= "A" is false: 97 is greater than 65.
            if (left.Type == ContextValueType.Int || left.Type == ContextValueType.Double)
                ret.Value = left.NumberValue <= right.NumberValue;
            else if (left.Type == ContextValueType.String)
                ret.Value = string.CompareOrdinal(left.GetString(), right.GetString()) <= 0;
            else if (left.Type == ContextValueType.DateTime)
                ret.Value = left.GetDateTime() <= right.GetDateTime();
            else
                throw
                    new ArgumentOutOfRangeException();

            return ret;
        }
    }

    public class BinaryPlus : BinaryOperatorInfo
    {
        public BinaryPlus() : base("+")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get { return new[] {ContextValueType.Int, ContextValueType.Double, ContextValueType.String}; }
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            // NumericOrStringResultType decides whether the operands add as numbers or concatenate
            // as text. The same helper sets ret.Type in ComputeResult, so both phases agree on the
            // type.
            return NumericOrStringResultType(left.Type, right.Type);
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            // Any result type that IsNum rejects takes the concatenation branch. For example, "ab"
            // + "cd" gives "abcd" through GetString.
            ret.Type = NumericOrStringResultType(left.Type, right.Type);
            if (ret.Type.IsNum())
                ret.NumberValue = left.NumberValue + right.NumberValue;
            else // is string
                ret.Value = left.GetString() + right.GetString();
            return ret;
        }
    }

    public class BinaryMinus : BinaryOperatorInfo
    {
        public BinaryMinus() : base("-")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new[] {ContextValueType.Int, ContextValueType.Double};
            }
        }

        /// <summary>
        /// Minus does not override EvaluateResultType, so type checking uses the BinaryOperatorInfo
        /// version. The value is left minus right, so 5 - 8 gives -3.
        /// </summary>
        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            ret.Type = NumericResultType(left.Type, right.Type);
            ret.NumberValue = left.NumberValue - right.NumberValue;
            return ret;
        }
    }

    public class BinaryMultiply : BinaryOperatorInfo
    {
        public BinaryMultiply() : base("*")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new[] {ContextValueType.Int, ContextValueType.Double};
            }
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            ret.Type = NumericResultType(left.Type, right.Type);
            // The operand order here does not change the product, because multiplication is
            // commutative.
            ret.NumberValue = right.NumberValue * left.NumberValue;
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return NumericResultType(left.Type, right.Type);
        }
    }

    public class BinaryDivide : BinaryOperatorInfo
    {
        public BinaryDivide() : base("/")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new[] {ContextValueType.Int, ContextValueType.Double};
            }
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            // The dividend is left, so 9 / 3 divides 9 by 3 even though the base call received the
            // operands swapped.
            ret.Type = NumericResultType(left.Type, right.Type);
            ret.NumberValue = left.NumberValue / right.NumberValue;
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return NumericResultType(left.Type, right.Type);
        }
    }

    public class BinaryDivideRemainder : BinaryOperatorInfo
    {
        public BinaryDivideRemainder() : base("%")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get
            {
                return new[] {ContextValueType.Int};
            }
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            // Only Int is supported, and both result and operands are read as integers. In C#, the
            // remainder takes the sign of the dividend: -7 % 3 gives -1, and 7 % -3 gives 1.
            ret.Type = ContextValueType.Int;
            ret.Value = left.GetInt() % right.GetInt();
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Int;
        }
    }

    public class BinaryOr : BinaryOperatorInfo
    {
        public BinaryOr() : base("||")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get { return new[] {ContextValueType.Boolean}; }
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            ret.Type = ContextValueType.Boolean;
            // Both operands are already evaluated ContextValues. The C# short-circuit skips only
            // the right GetBool call when the left one is true.
            ret.Value = left.GetBool() || right.GetBool();
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Boolean;
        }
    }

    public class BinaryAnd : BinaryOperatorInfo
    {
        public BinaryAnd() : base("&&")
        {
        }

        public override ContextValueType[] SupportedTypes
        {
            get { return new[] {ContextValueType.Boolean}; }
        }

        public override ContextValue ComputeResult(ContextValue left, ContextValue right)
        {
            var ret = base.ComputeResult(right, left); // reverse arguments
            ret.Type = ContextValueType.Boolean;
            // When the left GetBool is false, the right GetBool is not called, and the result is
            // false.
            ret.Value = left.GetBool() && right.GetBool();
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
        {
            base.EvaluateResultType(left, right);
            return ContextValueType.Boolean;
        }
    }


    /// <summary>
    /// This is the base for named functions. Subclasses supply a name and a positional list of
    /// argument types, and they override both phases. The base versions do only validation and
    /// return placeholders: Unknown, or a new ContextValue that the subclass fills in.
    /// </summary>
    public abstract class FunctionInfo
    {
        public string Name;

        protected FunctionInfo(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Each entry is the exact type required at that position, and the array length is the
        /// function's arity. An empty array means the function takes no arguments.
        /// </summary>
        public abstract ContextValueType[] ArgumentTypes { get; }

        /// <summary>
        /// First the count is checked, then each position must match its type exactly, so an Int
        /// passed where Double is listed is rejected. For example, StartsWith("abc", 5) fails with
        /// "argument 2 must be of type String, but got Int", because positions are reported
        /// 1-based.
        /// </summary>
        public virtual ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            if (ArgumentTypes.Length != arguments.Length)
                throw new Exception("Function " + Name + " expects " + ArgumentTypes.Length + " arguments, but " +
                                    arguments.Length + " were provide.");
            for (var i = 0; i < arguments.Length; i++)
                if (arguments[i].Type != ArgumentTypes[i])
                    throw new Exception("Function " + Name + " argument " + (i + 1) + " must be of type " +
                                        ArgumentTypes[i] + ", but got " + arguments[i].Type);
            return ContextValueType.Unknown;
        }

        /// <summary>
        /// This repeats the same checks as EvaluateResultType, so a direct ComputeResult call
        /// without the type phase is still validated before subclasses read arguments by index.
        /// </summary>
        public virtual ContextValue ComputeResult(ContextValue[] arguments)
        {
            if (ArgumentTypes.Length != arguments.Length)
                throw new Exception("Function " + Name + " expects " + ArgumentTypes.Length + " arguments, but " +
                                    arguments.Length + " were provide.");
            for (var i = 0; i < arguments.Length; i++)
                if (arguments[i].Type != ArgumentTypes[i])
                    throw new Exception("Function " + Name + " argument " + (i + 1) + " must be of type " +
                                        ArgumentTypes[i] + ", but got " + arguments[i].Type);
            return new ContextValue();
        }
    }

    public class DayOfYearFunc : FunctionInfo
    {
        public DayOfYearFunc() : base("Day")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.DateTime}; }
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Int;
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var date = arguments[0].GetDateTime();
            ret.Type = ContextValueType.Int;
            // This is registered as "Day" but returns the 1-based day of the year. The first day
            // of the year gives 1, and the last gives 365, or 366 in a leap year.
            ret.Value = date.DayOfYear;
            return ret;
        }
    }

    public class DayOfWeekFunc : FunctionInfo
    {
        public DayOfWeekFunc() : base("DayOfWeek")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.DateTime}; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var date = arguments[0].GetDateTime();
            ret.Type = ContextValueType.Int;
            // The result is the integer value of the DayOfWeek enum, which runs from Sunday = 0 to
            // Saturday = 6.
            ret.Value = (int)date.DayOfWeek;
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Int;
        }
    }

    public class MonthFunc : FunctionInfo
    {
        public MonthFunc() : base("Month")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.DateTime}; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var date = arguments[0].GetDateTime();
            ret.Type = ContextValueType.Int;
            // The month is 1-based, from 1 to 12.
            ret.Value = date.Month;
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Int;
        }
    }


    public class YearFunc : FunctionInfo
    {
        public YearFunc() : base("Year")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.DateTime}; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var date = arguments[0].GetDateTime();
            ret.Type = ContextValueType.Int;
            // The result is the four-digit calendar year component of the date.
            ret.Value = date.Year;
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Int;
        }
    }

    public class NowFunc : FunctionInfo
    {
        public NowFunc() : base("Now")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            // There are no arguments, so the base check passes only for an empty argument array.
            get { return new ContextValueType[] { }; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            ret.Type = ContextValueType.DateTime;
            // DateTime.Now reads the local clock on every evaluation, so two evaluations of the
            // same expression can return different times.
            ret.Value = DateTime.Now;
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.DateTime;
        }
    }

    public class ParseTimeFunc : FunctionInfo
    {
        public ParseTimeFunc() : base("ParseTime")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.String}; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value = arguments[0].GetString();
            ret.Type = ContextValueType.DateTime;
            // DateTime.Parse uses the current culture, so the same text can give different dates
            // on different machines. Unrecognized text throws FormatException.
            ret.Value = DateTime.Parse(value);
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.DateTime;
        }
    }


    public class ParseIntFunc : FunctionInfo
    {
        public ParseIntFunc() : base("ParseInt")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.String}; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value = arguments[0].GetString();
            ret.Type = ContextValueType.Int;
            // int.Parse uses the current culture. "1.5" throws FormatException, and "3000000000"
            // throws OverflowException because it exceeds 2147483647.
            ret.Value = int.Parse(value);
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Int;
        }
    }

    public class ParseDoubleFunc : FunctionInfo
    {
        public ParseDoubleFunc() : base("ParseDouble")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.String}; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value = arguments[0].GetString();
            ret.Type = ContextValueType.Double;
            // double.Parse uses the current culture's decimal separator. Whether "1,5" reads as
            // one and a half therefore depends on the machine.
            ret.Value = double.Parse(value);
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Double;
        }
    }

    public class ParseBoolFunc : FunctionInfo
    {
        public ParseBoolFunc() : base("ParseBool")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] {ContextValueType.String}; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value = arguments[0].GetString();
            ret.Type = ContextValueType.Boolean;
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace.
            // "1" or "yes" throws FormatException.
            ret.Value = bool.Parse(value);
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Boolean;
        }
    }


    public class StartsWithFunc : FunctionInfo
    {
        public StartsWithFunc() : base("StartsWith")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get {return new[] { ContextValueType.String, ContextValueType.String };}
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value1 = arguments[0].GetString();
            var value2 = arguments[1].GetString();
            ret.Type = ContextValueType.Boolean;
            // The first argument is the text searched, and the second is the prefix.
            // string.StartsWith(string) compares with the current culture, and an empty prefix
            // always gives true.
            ret.Value = value1.StartsWith(value2);
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Boolean;
        }
    }

    public class EndsWithFunc : FunctionInfo
    {
        public EndsWithFunc() : base("EndsWith")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] { ContextValueType.String, ContextValueType.String }; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value1 = arguments[0].GetString();
            var value2 = arguments[1].GetString();
            ret.Type = ContextValueType.Boolean;
            // The first argument is searched for the second as a suffix, using the current
            // culture. An empty suffix gives true.
            ret.Value = value1.EndsWith(value2);
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Boolean;
        }
    }

    public class ContainsFunc : FunctionInfo
    {
        public ContainsFunc() : base("Contains")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] { ContextValueType.String, ContextValueType.String }; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value1 = arguments[0].GetString();
            var value2 = arguments[1].GetString();
            ret.Type = ContextValueType.Boolean;
            // string.Contains compares ordinally, so case matters. "Hello" contains "ell" but not
            // "ELL", and an empty needle gives true.
            ret.Value = value1.Contains(value2);
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.Boolean;
        }
    }

    public class LowerFunc : FunctionInfo
    {
        public LowerFunc() : base("Lower")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] { ContextValueType.String }; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value = arguments[0].GetString();
            ret.Type = ContextValueType.String;
            // ToLower follows the current culture's casing rules, so the result for some letters
            // depends on the machine's culture.
            ret.Value = value.ToLower();
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.String;
        }
    }

    public class UpperFunc : FunctionInfo
    {
        public UpperFunc() : base("Upper")
        {
        }

        public override ContextValueType[] ArgumentTypes
        {
            get { return new[] { ContextValueType.String }; }
        }

        public override ContextValue ComputeResult(ContextValue[] arguments)
        {
            var ret = base.ComputeResult(arguments);
            var value = arguments[0].GetString();
            ret.Type = ContextValueType.String;
            // This is the uppercase counterpart of Lower, also using the current culture's casing
            // rules.
            ret.Value = value.ToUpper();
            return ret;
        }

        public override ContextValueType EvaluateResultType(ContextValue[] arguments)
        {
            base.EvaluateResultType(arguments);
            return ContextValueType.String;
        }
    }

    public static class ConditionTypeExtension
    {
        /// <summary>
        /// Only Int and Double count as numeric. BinaryPlus uses this test to choose between
        /// arithmetic and concatenation.
        /// </summary>
        public static bool IsNum(this ContextValueType type)
        {
            return (type == ContextValueType.Double || type == ContextValueType.Int);
        }
    }
}
