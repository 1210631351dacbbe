/*
 * Base for one-operand operators. The base ComputeResult and EvaluateResultType reject types
 * outside SupportedTypes, and subclasses call them first before setting their own result.
 */
using System.Linq;

namespace SyleRex.TG.General.Context
{
	public abstract class UnaryOperatorInfo : OperatorInfo
	{
		protected UnaryOperatorInfo(string name) : base(name)
		{
		}

		/// <summary>
		/// Returns an empty value for the override to fill; it computes nothing itself.
		/// </summary>
		public virtual ContextValue ComputeResult(ContextValue structure)
		{
			if (!ArgInList(structure.Type))
			{
				throw new System.Exception(this.GetType().Name + " do not support " + structure.Type + " type.");
			}

			return default(ContextValue);
		}

		public bool ArgInList(ContextValueType type)
		{
			return this.SupportedTypes.Contains(type);
		}
		
		/// <summary>
		/// True when the value holds something; the two-argument form needs both values to be
		/// non-null.
		/// </summary>
		public bool ArgsValid(ContextValue val)
		{
			return val.Value != null;
		}
		
		public bool ArgsValid(ContextValue val1, ContextValue val2)
		{
			return val1.Value != null && val2.Value != null;
		}
		
		public virtual ContextValueType EvaluateResultType(ContextValue structure)
		{
			if (!ArgInList(structure.Type))
			{
				throw new System.Exception(this.GetType().Name + " do not support " + structure.Type + " type.");
			}

			return ContextValueType.Unknown;
		}
	}
}
