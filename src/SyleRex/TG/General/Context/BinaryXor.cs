/*
 * Bitwise exclusive-or ^ on two Int operands, giving an Int. The base check rejects every other
 * type, Double included.
 */
namespace SyleRex.TG.General.Context
{
	public class BinaryXor : BinaryOperatorInfo
	{
		public BinaryXor() : base("^")
		{
		}

		public override ContextValueType[] SupportedTypes
		{
			get
			{
				return new ContextValueType[] {ContextValueType.Int};
			}
		}
		public override ContextValue ComputeResult(ContextValue left, ContextValue right)
		{
			ContextValue result = base.ComputeResult(right, left);
			result.Type = ContextValueType.Int;
			// For example, 6 ^ 3: 110 xor 011 is 101, so the result is 5.
			result.Value = left.GetInt() ^ right.GetInt();
			return result;
		}
		
		public override ContextValueType EvaluateResultType(ContextValue left, ContextValue right)
		{
			base.EvaluateResultType(left, right);
			return ContextValueType.Int;
		}
	}
}
