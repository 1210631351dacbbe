/*
 * Common base of unary and binary operators. Name is the symbol the evaluator matches against a
 * node's operator text, and SupportedTypes lists the operand types each operator accepts.
 */
namespace SyleRex.TG.General.Context
{
	public abstract class OperatorInfo
	{
		public string Name;

		protected OperatorInfo(string name)
		{
			this.Name = name;
		}

		public abstract SyleRex.TG.General.Context.ContextValueType[] SupportedTypes { get; }

		public static bool IsNumericType(SyleRex.TG.General.Context.ContextValueType type)
		{
			return type == SyleRex.TG.General.Context.ContextValueType.Double || type == SyleRex.TG.General.Context.ContextValueType.Int;
		}
	}
}
