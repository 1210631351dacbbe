/*
 * Logical negation !. It accepts only Boolean operands and returns the inverted Boolean; the base
 * check throws for any other type.
 */
using System;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.General.Context
{
	public class UnaryNot : UnaryOperatorInfo
	{
		public UnaryNot() : base("!")
		{
		}

		public override ContextValue ComputeResult(ContextValue structure)
		{
			// The returned default is filled only in the Boolean case, the one type that passes
			// the base check.
			ContextValue computed = base.ComputeResult(structure);
			switch (structure.Type)
			{
				case ContextValueType.Boolean:
					computed.Type = ContextValueType.Boolean;
					computed.Value = !structure.GetBool();
					break;
			}

			return computed;
		}

		public override ContextValueType EvaluateResultType(ContextValue structure)
		{
			base.EvaluateResultType(structure);
			switch (structure.Type)
			{
				case ContextValueType.Boolean:
					return ContextValueType.Boolean;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override ContextValueType[] SupportedTypes
		{
			get
			{
				return new ContextValueType[]
					{ContextValueType.Boolean};
			}
		}
	}
}
