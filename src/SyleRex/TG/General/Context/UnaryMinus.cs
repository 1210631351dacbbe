/*
 * Unary negation -. It accepts Int or Double, checked by the base, and returns the negated value
 * with the operand's type.
 */
using System;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.General.Context
{
	public class UnaryMinus : UnaryOperatorInfo
	{
		public UnaryMinus() : base("-")
		{
		}

		public override ContextValue ComputeResult(ContextValue structure)
		{
			// The base throws for any type other than Int or Double, so the switch below only sees
			// those two.
			ContextValue computed = base.ComputeResult(structure);
			switch (structure.Type)
			{
				case ContextValueType.Int:
					computed.Type = ContextValueType.Int;
					computed.Value = -structure.GetInt();
					break;
				case ContextValueType.Double:
					computed.Type = ContextValueType.Double;
					computed.Value = -structure.GetDouble();
					break;
			}

			return computed;
		}

		public override ContextValueType EvaluateResultType(ContextValue structure)
		{
			base.EvaluateResultType(structure);
			// The result type mirrors the operand: -Int is Int and -Double is Double. Any other
			// type has already thrown in the base.
			switch (structure.Type)
			{
				case ContextValueType.Int:
					return ContextValueType.Int;
				case ContextValueType.Double:
					return ContextValueType.Double;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override ContextValueType[] SupportedTypes
		{
			get
			{
				return new ContextValueType[]
					{ContextValueType.Int, ContextValueType.Double};
			}
		}
	}
}
