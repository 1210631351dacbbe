/*
 * Equality operator ==. It checks that both operand types are supported and comparable, then
 * compares by type; the result is always a Boolean.
 */
using System;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.General.Context
{
	public class BinaryEquals : BinaryOperatorInfo
	{

		public BinaryEquals() : base("==")
		{
		}

		public override ContextValueType[] SupportedTypes
		{
			get
			{
				return new ContextValueType[]
					{ContextValueType.Int, ContextValueType.Double, ContextValueType.Boolean, ContextValueType.DateTime, ContextValueType.String};
			}
		}

		public override ContextValue ComputeResult(ContextValue left, ContextValue right)
		{
			
			// The base call only checks that both types are in SupportedTypes. The default value
			// it returns is filled in below.
			ContextValue result = base.ComputeResult(right, left);

			// Int and Double count as comparable with each other. Any other mix, such as String
			// with Int, throws.
			if (!ArgsSame(left.Type, right.Type))
			{
				throw new System.Exception("Equals do not support " + left.Type + " and " + right.Type + " type");
			}
			
			result.Type = ContextValueType.Boolean;
			switch (left.Type)
			{
				case ContextValueType.Int:
				case ContextValueType.Double:
					// Numbers compare within DoubleTolerance: Int 3 and Double 3.0000001 differ by
					// 1e-7, which is below 1e-6, so they are equal.
					result.Value = System.Math.Abs(left.NumberValue - right.NumberValue) < DoubleTolerance;
					break;
				case ContextValueType.String:
					result.Value = left.GetString() == right.GetString();
					break;
				case ContextValueType.Boolean:
					result.Value = left.GetBool() == right.GetBool();
					break;
				case ContextValueType.DateTime:
					result.Value = left.GetDateTime() == right.GetDateTime();
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			return result;
		}

		public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
		{
			base.EvaluateResultType(left, right);
			return ContextValueType.Boolean;
		}
	}
}
