/*
 * Defines the node kinds of a condition tree read from JSON. Each constructor sets the
 * ConditionType that ComputeNode switches on, and child nodes are read through
 * ConditionStuctureParser. Each GetReferencedContexts override hands the shared list down to its
 * children, so a tree reports every context name it reads.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Json;
using SyleRex.TG.General.Context;


namespace SyleRex.TG.Bundles.Evaluator
{
	/// <summary>
	/// A constant whose raw JSON value is read according to ValueType only during evaluation. It
	/// names no context, so it keeps the base GetReferencedContexts, which adds nothing.
	/// </summary>
	[System.Serializable]
	public class LiteralConditionStructure : BaseConditionStructure
	{
		[JsonProperty("valueType")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public ContextValueType ValueType;
		[JsonProperty("value")]
		public JToken Value = new JObject();

		public LiteralConditionStructure():base()
		{
			this.ConditionType = ConditionType.Literal;
		}
	}

	/// <summary>
	/// Two-operand node used for both binary and logical expressions. Operator holds the symbol
	/// matched against the binary operator names.
	/// </summary>
	[System.Serializable]
	public class BinaryConditionStructure : BaseConditionStructure
	{
		[JsonProperty("operator")]
		public string Operator;
		[JsonProperty("left")]
		[JsonConverter(typeof(ConditionStuctureParser))]
		public BaseConditionStructure Left;
		[JsonProperty("right")]
		[JsonConverter(typeof(ConditionStuctureParser))]
		public BaseConditionStructure Right;

		public BinaryConditionStructure():base()
		{
			this.ConditionType = ConditionType.BinaryExpression;
		}

		/// <summary>
		/// Adds the left side's names before the right side's, into the same list.
		/// </summary>
		public override List<string> GetReferencedContexts(List<string> toFill = null)
		{
			List<string> res = base.GetReferencedContexts(toFill);
			this.Left.GetReferencedContexts(res);
			this.Right.GetReferencedContexts(res) ;
			return res;
		}
	}
	
	/// <summary>
	/// One-operand node. Operator starts empty, which matches none of the unary operator names, so
	/// a node read without one fails when evaluated.
	/// </summary>
	[System.Serializable]
	public class UnaryConditionStructure : BaseConditionStructure
	{

		[JsonProperty("argument")]
		[JsonConverter(typeof(ConditionStuctureParser))]
		public BaseConditionStructure Argument;
		[JsonProperty("operator")]
		public string Operator = string.Empty;

		public UnaryConditionStructure():base()
		{
			this.ConditionType = ConditionType.UnaryExpression;
		}

		public override List<string> GetReferencedContexts(List<string> toFill = null)
		{
			List<string> res = base.GetReferencedContexts(toFill);
			this.Argument.GetReferencedContexts(res);
			return res;
		}
	}
	
	/// <summary>
	/// Conditional node of the form test ? consequent : alternate. Contexts from all three parts
	/// are listed, in the order test, consequent, alternate.
	/// </summary>
	[System.Serializable]
	public class TernaryConditionStructure : BaseConditionStructure
	{

		[JsonProperty("test")]
		[JsonConverter(typeof(ConditionStuctureParser))]
		public BaseConditionStructure Test;
		[JsonProperty("consequent")]
		[JsonConverter(typeof(ConditionStuctureParser))]
		public BaseConditionStructure Consequent;
		[JsonProperty("alternate")]
		[JsonConverter(typeof(ConditionStuctureParser))]
		public BaseConditionStructure Alternate;

		public TernaryConditionStructure():base()
		{
			this.ConditionType = ConditionType.ConditionalExpression;
		}

		public override List<string> GetReferencedContexts(List<string> toFill = null)
		{
			List<string> res = base.GetReferencedContexts(toFill);
			this.Test.GetReferencedContexts(res);
			this.Consequent.GetReferencedContexts(res);
			this.Alternate.GetReferencedContexts(res);
			return res;
		}
	}

	/// <summary>
	/// Reads one named context. Name is the lookup key for the context controller, and ContextType
	/// is the type the stored context must have.
	/// </summary>
	[System.Serializable]
	public class ContextConditionStructure : BaseConditionStructure
	{
		[JsonProperty("name")]
		public string Name;
		[JsonProperty("object")]
		public Identifier Object;
		[JsonProperty("property")]
		public Identifier Property;
		[JsonProperty("valueType")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public ContextValueType ContextType;
		
		public ContextConditionStructure():base()
		{
			this.ConditionType = ConditionType.MemberExpression;
		}

		/// <summary>
		/// Adds its name each time it is met, so a context read twice appears twice in the list.
		/// </summary>
		public override List<string> GetReferencedContexts(List<string> toFill = null)
		{
			List<string> res = base.GetReferencedContexts(toFill);
			res.Add(this.Name);
			return res;
		}
	}

	/// <summary>
	/// Function call node: the callee's name selects the function, and Arguments are its operands
	/// in order.
	/// </summary>
	[System.Serializable]
	public class FunctionConditionStructure : BaseConditionStructure
	{
		[JsonProperty("callee")]
		public Identifier Callee;
		[JsonProperty("arguments")] 
		[JsonConverter(typeof(ConditionStuctureParser))]
		public List<BaseConditionStructure> Arguments;

		public FunctionConditionStructure():base()
		{
			this.ConditionType = ConditionType.CallExpression;
		}

		/// <summary>
		/// Names come from the arguments in order; a call without arguments adds nothing.
		/// </summary>
		public override List<string> GetReferencedContexts(List<string> toFill = null)
		{
			List<string> res = base.GetReferencedContexts(toFill);
			foreach(BaseConditionStructure arg in this.Arguments)
			{
				arg.GetReferencedContexts(res);
			}

			return res;
		}
	}
}
