/*
 * Evaluates a parsed condition tree to a boolean. VerifyCondition runs ComputeNode, which walks
 * the tree recursively, computes children before their parent and stores each value in that node's
 * Result. Operators and functions are found by name in the three static tables. Member nodes read
 * values from the controller given to SetContextControlle, so that call must come before
 * evaluating any condition that names a context; until then the controller is null, the lookup
 * throws, and VerifyCondition reports false. Every failure, from an unknown operator to a type
 * mismatch, ends as false with a log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.General.Context;

namespace SyleRex.TG.Bundles.Evaluator
{
	public static class ConditionEvaluator
	{
		/// <summary>
		/// Matched by Name against a unary node's Operator text. Find returns the first match, so
		/// list order decides between duplicate names.
		/// </summary>
		public static readonly List<UnaryOperatorInfo> UnaryOperators = new List<UnaryOperatorInfo>()
		{
			new UnaryMinus(),
			new UnaryPlus(),
			new UnaryNot(),
		};

		/// <summary>
		/// Serves both binary and logical nodes. A node's Operator text must equal one Name here
		/// exactly, for example ==.
		/// </summary>
		public static readonly List<BinaryOperatorInfo> BinaryOperators = new List<BinaryOperatorInfo>()
		{
			new BinaryXor(),
			new BinaryEquals(),
			new BinaryNotEquals(),
			new BinaryBigger(),
			new BinaryBiggerOrEquals(),
			new BinaryLower(),
			new BinaryLowerOrEquals(),
			new BinaryPlus(),
			new BinaryMinus(),
			new BinaryMultiply(),
			new BinaryDivide(),
			new BinaryDivideRemainder(),
			new BinaryOr(),
			new BinaryAnd(),
		};

		/// <summary>
		/// Searched by the call node's callee name; an unlisted name makes the call fail.
		/// </summary>
		public static readonly List<FunctionInfo> Functions = new List<FunctionInfo>()
		{
			new DayOfYearFunc(),
			new DayOfWeekFunc(),
			new MonthFunc(),
			new YearFunc(),
			new NowFunc(),
			new ParseTimeFunc(),
			new ParseIntFunc(),
			new ParseDoubleFunc(),
			new ParseBoolFunc(),
			new StartsWithFunc(),
			new EndsWithFunc(),
			new ContainsFunc(),
			new LowerFunc(),
			new UpperFunc()
		};

		/// <summary>
		/// Shared by every evaluation, and null until SetContextControlle stores a controller.
		/// </summary>
		private static SyleRex.TG.General.Context.ContextController contextController;

		/// <summary>
		/// The operators and functions compute on variables; a context value becomes the variable
		/// of the same type (the two type enums list the same types in the same order) and back.
		/// </summary>
		private static SyleRex.TG.General.AbstractVariable ToVariable(SyleRex.TG.General.Context.ContextValue value) =>
			SyleRex.TG.General.AbstractVariable.Create((SyleRex.TG.General.VariableType)value.Type, value.Value == null ? null : JToken.FromObject(value.Value));

		/// <summary>
		/// A variable whose token is not a JValue comes back with a null Value.
		/// </summary>
		private static SyleRex.TG.General.Context.ContextValue ToContextValue(SyleRex.TG.General.AbstractVariable variable) =>
			new SyleRex.TG.General.Context.ContextValue { Type = (SyleRex.TG.General.Context.ContextValueType)variable.Type, Value = (variable.GetJsonToken() as JValue)?.Value };

		public static void SetContextControlle(SyleRex.TG.General.Context.ContextController contextController)
		{
			ConditionEvaluator.contextController = contextController;
		}

		/// <summary>
		/// Evaluates in place: afterwards node.Result holds the node's value. Nothing is returned,
		/// and exceptions propagate up to VerifyCondition.
		/// </summary>
		private static void ComputeNode(BaseConditionStructure node)
		{
			switch (node.ConditionType)
			{
				case ConditionType.Literal:
					LiteralConditionStructure literalNode = (LiteralConditionStructure) node;
					// The declared valueType decides how the raw JSON is read. For a type outside
					// the five cases below, only Type is set and Value keeps whatever it held.
					node.Result.Type = literalNode.ValueType;
					switch (literalNode.ValueType)
					{
						case SyleRex.TG.General.Context.ContextValueType.Int:
							node.Result.Value = literalNode.Value.Value<int>();
							break;
						case SyleRex.TG.General.Context.ContextValueType.Double:
							node.Result.Value = literalNode.Value.Value<double>();
							break;
						case SyleRex.TG.General.Context.ContextValueType.String:
							node.Result.Value = literalNode.Value.Value<string>();
							break;
						case SyleRex.TG.General.Context.ContextValueType.Boolean:
							node.Result.Value = literalNode.Value.Value<bool>();
							break;
						case SyleRex.TG.General.Context.ContextValueType.DateTime:
							node.Result.Value = literalNode.Value.Value<DateTime>();
							break;
					}

					break;
				case ConditionType.UnaryExpression:
					UnaryConditionStructure unaryNode = (UnaryConditionStructure) node;
					// The operand is computed before the operator is looked up, so an unknown
					// unary operator still evaluates its argument first.
					ComputeNode(unaryNode.Argument);
					UnaryOperatorInfo unaryOperator = UnaryOperators.Find((o) => o.Name == unaryNode.Operator);
					if (unaryOperator == null)
					{
						throw new System.Exception("Unary operator \"" + unaryNode.Operator + "\" does not support");
					}

					node.Result = ToContextValue(unaryOperator.ComputeResult(ToVariable(unaryNode.Argument.Result)));

					break;
				case ConditionType.BinaryExpression:
				case ConditionType.LogicalExpression:
					BinaryConditionStructure binaryNode = (BinaryConditionStructure) node;
					// The operator is found before either side is computed, so an unknown operator
					// fails without reading any context.
					BinaryOperatorInfo binaryOperator = BinaryOperators.Find((o) => o.Name == binaryNode.Operator);
					if (binaryOperator == null)
					{
						throw new System.Exception("Binary operator \"" + binaryNode.Operator + "\" does not support");
					}

					ComputeNode(binaryNode.Left);
					// Only the Or operator short-circuits: a Boolean true on the left gives true
					// without computing the right. So a true left side hides a right side that
					// reads a context with no value, which would otherwise end as false. All other
					// operators, And included, compute both sides.
					if ((binaryOperator is BinaryOr) && binaryNode.Left.Result.Type == SyleRex.TG.General.Context.ContextValueType.Boolean && binaryNode.Left.Result.GetBool()) 
					{
						node.Result = new SyleRex.TG.General.Context.ContextValue
							{Type = SyleRex.TG.General.Context.ContextValueType.Boolean, Value = true};
						return;
					}

					ComputeNode(binaryNode.Right);

					node.Result = ToContextValue(binaryOperator.ComputeResult(ToVariable(binaryNode.Left.Result), ToVariable(binaryNode.Right.Result)));
					break;
				case ConditionType.ConditionalExpression:
					TernaryConditionStructure ternaryStructure = (TernaryConditionStructure) node;
					// All three branches are computed before the test is read, so an error in the
					// branch not taken still fails the whole condition.
					ComputeNode(ternaryStructure.Test);
					ComputeNode(ternaryStructure.Consequent);
					ComputeNode(ternaryStructure.Alternate);
					if (ternaryStructure.Test.Result.Type != SyleRex.TG.General.Context.ContextValueType.Boolean)
					{
						throw new System.Exception("Conditional expression must be of boolean type");
					}

					// Both branches must have exactly the same type. An Int branch paired with a
					// Double branch throws here, although numeric operators accept that pair.
					if (ternaryStructure.Consequent.Result.Type != ternaryStructure.Alternate.Result.Type)
					{
						throw new System.Exception(
							"Conditional expression consequent and alternate results must be of the same type. Currently \"" +
							ternaryStructure.Consequent.Result.Type + "\" and \"" + ternaryStructure.Alternate.Result.Type +
							"\"");
					}

					// The node takes the chosen branch's Result as it stands.
					node.Result = ternaryStructure.Test.Result.GetBool()
						? ternaryStructure.Consequent.Result
						: ternaryStructure.Alternate.Result;
					break;

				case ConditionType.MemberExpression:
					ContextConditionStructure memberStructure = (ContextConditionStructure) node;
					SyleRex.TG.General.Context.ContextValue context = contextController.GetContext(memberStructure.Name);
					// The context's actual type must equal the declared valueType exactly; an Int
					// context declared as Double throws.
					if (context.Type != memberStructure.ContextType)
					{
						throw new System.Exception(memberStructure.Name + " has a type \"" + context.Type +
						                           "\". But member expressions is \"" + memberStructure.ContextType + "\".");
					}

					// A context that exists but has no value throws ContextNullException, which
					// VerifyCondition logs as not yet initialized and turns into false.
					if (context.Value == null)
					{
						throw new SyleRex.TG.General.Context.ContextNullException("Context " + memberStructure.Name+ " has no value yet.");
					}

					node.Result = context;
					break;

				case ConditionType.CallExpression:
					FunctionConditionStructure functionNode = (FunctionConditionStructure) node;
					FunctionInfo functionInfo =
						Functions.Find((f) => (f.Name == functionNode.Callee.Name));
					if (functionInfo == null)
					{
						throw new System.Exception("Call expressions must be a known function. " + functionNode.Callee.Name +
						                           " is unknown.");
					}

					// Arguments are computed left to right, and their results are then handed to
					// the function in that same order.
					foreach (BaseConditionStructure arg in functionNode.Arguments)
					{
						ComputeNode(arg);
					}

					SyleRex.TG.General.Context.ContextValue[] args = functionNode.Arguments
						.Select((arg) => arg.Result)
						.ToArray();
					node.Result = ToContextValue(functionInfo.ComputeResult(args.Select(ToVariable).ToArray()));

					break;
			}
		}

		/// <summary>
		/// Returns the condition's boolean value, or false on any failure; each call overwrites the
		/// Result fields of the tree. Example: an Int context level compared to the literal 3 with
		/// == gives true when level holds 3. While level has no value, the call logs and gives
		/// false.
		/// </summary>
		public static bool VerifyCondition(BaseConditionStructure condition)
		{
			try
			{
				ComputeNode(condition);
				// A root that is not Boolean, such as a bare Int literal, is an error rather than
				// a truthy value.
				if (condition.Result.Type != SyleRex.TG.General.Context.ContextValueType.Boolean)
				{
					throw new System.Exception(
						"Expression resulting type must be boolean.Currently \"" + condition.Result.Type + "\"");
				}

				return condition.Result.GetBool();
			}
			catch (SyleRex.TG.General.Context.ContextNullException e)
			{
				// All three catches return false but log at different levels. A context without a
				// value is logged at plain level, ContextDoesNotExist as a warning, and any other
				// exception as an error.
				ConfigDebug.Log("Context is not initialized yet." + e.Message);
				return false;
			}
			catch (SyleRex.TG.General.Context.ContextDoesNotExist e)
			{
				ConfigDebug.LogWarning(e.Message);
				return false;
			}
			catch (System.Exception e)
			{
				ConfigDebug.LogError(e.Message);
				return false;
			}
		}
	}
}
