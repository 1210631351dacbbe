/*
 * Unary plus +. It accepts Int or Double and returns the operand's value unchanged with the same
 * type; other types throw in the base check.
 */
using System;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.General.Context
{
	public class UnaryPlus : UnaryOperatorInfo
	{
		public UnaryPlus() : base("+")
		{
		}

		public override ContextValue ComputeResult(ContextValue structure)
		{
			// Copies the value into a new result rather than returning the operand itself.
			ContextValue computed = base.ComputeResult(structure);
			switch (structure.Type)
			{
				case ContextValueType.Int:
					computed.Type = ContextValueType.Int;
					computed.Value = structure.GetInt();
					break;
				case ContextValueType.Double:
					computed.Type = ContextValueType.Double;
					computed.Value = structure.GetDouble();
					break;
			}

			return computed;
		}

		public override ContextValueType EvaluateResultType(ContextValue structure)
		{
			base.EvaluateResultType(structure);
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
			// Double is listed before Int, but order does not matter, since only membership is
			// checked.
			get
			{
				return new ContextValueType[]
					{ContextValueType.Double, ContextValueType.Int};
			}
		}
	}
}
