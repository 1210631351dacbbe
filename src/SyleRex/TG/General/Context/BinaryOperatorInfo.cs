/*
 * Base for two-operand operators. Subclasses list their accepted types and override ComputeResult
 * and EvaluateResultType, calling the base versions first to reject unsupported types before they
 * fill in a result. The helpers decide which types are compatible and what type mixed arithmetic
 * yields.
 */
using System.Linq;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.General.Context
{
	public abstract class BinaryOperatorInfo : OperatorInfo
	{
		/// <summary>
		/// Absolute margin below which two numbers count as equal.
		/// </summary>
		protected const double DoubleTolerance = 1e-6;

		protected BinaryOperatorInfo(string name) : base(name)
		{
		}

		/// <summary>
		/// Throws if either type is unsupported. Otherwise it returns an empty value for the
		/// override to fill.
		/// </summary>
		public virtual ContextValue ComputeResult(ContextValue left, ContextValue right)
		{
			if (!ArgsInList(left.Type, right.Type))
			{
				throw new System.Exception(this.GetType().Name + " do not support " + left.Type + " and " + right.Type + " type.");
			}

			return default(ContextValue);
		}
		
		public virtual ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
		{
			if (!ArgsInList(left.Type, right.Type))
			{
				throw new System.Exception(this.GetType().Name + " do not support " + left.Type + " and " + right.Type + " type.");
			}

			return ContextValueType.Unknown;
		}

		/// <summary>
		/// Double wins over Int: Int with Double gives Double, and Int with Int gives Int. Any pair
		/// without a Double gives Int.
		/// </summary>
		public ContextValueType NumericResultType(ContextValueType left, ContextValueType right)
		{
			return left == ContextValueType.Double || right == ContextValueType.Double
				? ContextValueType.Double
				: ContextValueType.Int;
		}

		/// <summary>
		/// String wins over numbers, so String with Int gives String. Without a String, the numeric
		/// rule decides.
		/// </summary>
		public ContextValueType NumericOrStringResultType(ContextValueType left, ContextValueType right)
		{
			return left == ContextValueType.String || right == ContextValueType.String
				? ContextValueType.String
				: NumericResultType(left, right);
		}
		
		/// <summary>
		/// True for identical types or for any mix of Int and Double.
		/// </summary>
		public bool ArgsSame(ContextValueType left, ContextValueType right)
		{
			if (left == right)
				return true;

			if (right == ContextValueType.Int || right == ContextValueType.Double)
			{
				if (left == ContextValueType.Double || left == ContextValueType.Int)
					return true;
			}

			return false;
		}
		
		/// <summary>
		/// Both operands must appear in SupportedTypes, which the shown subclasses rebuild as a new
		/// array on each read.
		/// </summary>
		public bool ArgsInList(ContextValueType left, ContextValueType right)
		{
			ContextValueType[] typesList = this.SupportedTypes;
			return typesList.Contains(left) && typesList.Contains(right);
		}
		
		public bool ArgsSameAndInList(ContextValueType left, ContextValueType right)
		{
			return this.ArgsSame(left, right) && this.ArgsInList(left, right);
		}
	}
}
