/*
 * Public wrappers over flow variables and termination data. Each typed wrapper reads its value
 * straight from the underlying variable. A write instead builds a new variable of the same kind
 * and passes it to the processor delegate given at construction. With no processor, a write is
 * dropped. The setter never touches the underlying variable, so a read after a write shows the new
 * value only if the processor's work changed that variable.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SyleRex.TG.General;
using SyleRex.TG.Mediator.Flow;
using SyleRex.TG.Core;
using SyleRex.TG.Bundles;
using SyleRex.TG.Tools;

namespace SyleRex.TG
{
	[PublicAPI]
	public struct TerminationArgs
	{
		/// <summary>
		/// Why the flow ended, paired with its variables keyed by name.
		/// </summary>
		public readonly FlowTerminationReason Reason;
		/// <summary>
		/// Stores the dictionary reference it was given. In TGFlow this is the flow's cache, which
		/// is emptied right after the termination handlers return.
		/// </summary>
		public readonly Dictionary<string, TGAbstractVariable> Variables;
			
		public TerminationArgs(FlowTerminationReason reason, Dictionary<string, TGAbstractVariable> variables)
		{
			Reason = reason;
			Variables = variables;
		}
	}

	public abstract class TGAbstractVariable
	{
		/// <summary>
		/// May be null. In that case every setter in the derived wrappers does nothing.
		/// </summary>
		protected readonly Action<AbstractVariable> onVariableSetProcessor;

		protected TGAbstractVariable(Action<AbstractVariable> onVariableSetProcessor = null)
		{
			this.onVariableSetProcessor = onVariableSetProcessor;
		}
	}

	public class TGBoolVariable : TGAbstractVariable
	{
		readonly BoolVariable underlaidVariable;

		public TGBoolVariable(BoolVariable underlaidVariable, Action<AbstractVariable> onVariableSetProcessor) : base(onVariableSetProcessor)
		{
			this.underlaidVariable = underlaidVariable;
		}

		/// <summary>
		/// Null is a legal value in both directions. A null set is wrapped in a new BoolVariable
		/// like any other value.
		/// </summary>
		public bool? Value
		{
			get
			{
				return underlaidVariable.Value;
			}
			set
			{
				// Sends a fresh variable, not the underlying one, to the processor. In TGFlow,
				// this becomes a controller call keyed by flow id and variable name.
				if (onVariableSetProcessor != null)
					onVariableSetProcessor(new BoolVariable(value));
			}
		}
	}

	public class TGDateTimeVariable : TGAbstractVariable
	{
		readonly DateTimeVariable underlaidVariable;

		public TGDateTimeVariable(DateTimeVariable underlaidVariable, Action<AbstractVariable> onVariableSetProcessor) : base(onVariableSetProcessor)
		{
			this.underlaidVariable = underlaidVariable;
		}

		public DateTime? Value
		{
			get
			{
				return underlaidVariable.Value;
			}
			set
			{
				if (onVariableSetProcessor != null)
					onVariableSetProcessor(new DateTimeVariable(value));
			}
		}
	}

	public class TGFloat64Variable : TGAbstractVariable
	{
		readonly Float64Variable underlaidVariable;

		public TGFloat64Variable(Float64Variable underlaidVariable, Action<AbstractVariable> onVariableSetProcessor) : base(onVariableSetProcessor)
		{
			this.underlaidVariable = underlaidVariable;
		}

		public double? Value
		{
			get
			{
				return underlaidVariable.Value;
			}
			set
			{
				if (onVariableSetProcessor != null)
					onVariableSetProcessor(new Float64Variable(value));
			}
		}
	}

	public class TGInt64Variable : TGAbstractVariable
	{
		readonly Int64Variable underlaidVariable;

		public TGInt64Variable(Int64Variable underlaidVariable, Action<AbstractVariable> onVariableSetProcessor) : base(onVariableSetProcessor)
		{
			this.underlaidVariable = underlaidVariable;
		}

		public long? Value
		{
			get
			{
				return underlaidVariable.Value;
			}
			set
			{
				if (onVariableSetProcessor != null)
					onVariableSetProcessor(new Int64Variable(value));
			}
		}
	}

	public class TGStringVariable : TGAbstractVariable
	{
		readonly StringVariable underlaidVariable;

		public TGStringVariable(StringVariable underlaidVariable, Action<AbstractVariable> onVariableSetProcessor) : base(onVariableSetProcessor)
		{
			this.underlaidVariable = underlaidVariable;
		}

		/// <summary>
		/// Follows the same read-through and write-by-processor rule as the other wrappers. A null
		/// string passes through unchanged.
		/// </summary>
		public string Value
		{
			get
			{
				return underlaidVariable.Value;
			}
			set
			{
				if (onVariableSetProcessor != null)
					onVariableSetProcessor(new StringVariable(value));
			}
		}
	}
}
