/*
 * Walks an expression tree recursively and computes a typed variable from it. Literals become
 * variables, operators and functions are looked up by name in ExpressionOperations, and member
 * names resolve first against caller-supplied storages and then against the traits controller.
 * EvaluateExpression wraps the walk, timing it and turning any exception into a null result with a
 * log message. EvaluatePredicateExpression reduces that result to a Boolean and reads a null or
 * valueless result as false.
 */
using System;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Json;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class ExpressionExecutor
    {
        private readonly TraitsController traitsController;

        public ExpressionExecutor(TraitsController traitsController)
        {
            this.traitsController = traitsController;
        }

        public TraitsController Traits
        {
            get { return traitsController; }
        }

        /// <summary>
        /// Evaluates one node and its children depth first; failures are thrown, never returned,
        /// and EvaluateExpression catches them.
        /// </summary>
        private AbstractVariable ComputeNode(BaseExpression node, IVariablesStorage[] valueStorage)
        {
            switch (node.ConditionType)
            {
                case ConditionType.Literal:
                    var literal = (LiteralExpression) node;
                    // The declared ValueType, not the JSON token's own kind, picks the variable
                    // class, and Value<T> converts the token to match, throwing if it cannot.
                    switch (literal.ValueType)
                    {
                        case VariableType.Int:
                            return new Int64Variable(literal.Value.Value<long>());
                        case VariableType.Double:
                            return new Float64Variable(literal.Value.Value<double>());
                        case VariableType.String:
                            return new StringVariable(literal.Value.Value<string>());
                        case VariableType.Boolean:
                            return new BoolVariable(literal.Value.Value<bool>());
                        case VariableType.DateTime:
                            return new DateTimeVariable(literal.Value.Value<DateTime>());
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                case ConditionType.UnaryExpression:
                    var unary = (UnaryExpression) node;
                    // The operand is computed before the operator lookup, so an operand failure is
                    // reported ahead of an unknown operator.
                    var arg = ComputeNode(unary.Argument, valueStorage);
                    var uOper = ExpressionOperations.GetUnaryOperator(unary.Operator);
                    if (uOper == null)
                    {
                        throw new Exception("Unary operator \"" + unary.Operator + "\" does not support");
                    }

                    return uOper.ComputeResult(arg);
                case ConditionType.BinaryExpression:
                case ConditionType.LogicalExpression:
                    // Logical nodes share this path, so they must also deserialize as
                    // BinaryExpression or the cast throws; the operator is resolved before either
                    // operand.
                    var binary = (BinaryExpression) node;
                    var binOper = ExpressionOperations.GetBinaryOperator(binary.Operator);
                    if (binOper == null)
                    {
                        throw new Exception("Binary operator \"" + binary.Operator + "\" does not support");
                    }

                    var left = ComputeNode(binary.Left, valueStorage);
                    // For || a true left side returns true, and for && a false one returns false,
                    // without computing the right side, so a right side that would throw or lack a
                    // trait is never reached. GetBool runs only when the operator matches, so only
                    // these two operators require a BoolVariable on the left.
                    if (binOper is BinaryOr && ExpressionsHelper.GetBool(left))
                    {
                        return new BoolVariable(true);
                    }

                    if (binOper is BinaryAnd && ExpressionsHelper.GetBool(left) == false)
                    {
                        return new BoolVariable(false);
                    }

                    var right = ComputeNode(binary.Right, valueStorage);
                    return binOper.ComputeResult(left, right);
                case ConditionType.ConditionalExpression:
                    var ternaryExp = (TernaryExpression) node;
                    // Only the branch that the test selects is computed; a test that is not a
                    // BoolVariable throws in the cast.
                    var test = ComputeNode(ternaryExp.Test, valueStorage);
                    return ExpressionsHelper.GetBool(test)
                        ? ComputeNode(ternaryExp.Consequent, valueStorage)
                        : ComputeNode(ternaryExp.Alternate, valueStorage);
                case ConditionType.MemberExpression:
                {
                    MemberExpression bExp = (MemberExpression) node;

                    // Storages are scanned in order, and the first whose VariablesPrefix equals
                    // the object name under case-sensitive ordinal comparison wins; a variable
                    // missing there throws at once instead of falling back to traits.
                    for (int i = 0; i < valueStorage.Length; i++)
                    {
                        var storage = valueStorage[i];
                        if (bExp.Object.Name.Equals(storage.VariablesPrefix, StringComparison.Ordinal))
                        {
                            AbstractVariable value;
                            if (!storage.TryGetVariable(bExp, out value))
                            {
                                throw new TraitNullException(
                                    "Can't find identifier \"" + bExp.Name + "\".");
                            }

                            return value;
                        }
                    }

                    // When no prefix matched, the member name is read as a trait; a trait with no
                    // value yet throws TraitNullException.
                    var traitValue = traitsController.GetTrait(bExp.Name);

                    if (!traitValue.HasValue)
                    {
                        throw new TraitNullException("Trait " + bExp.Name + " has no value yet.");
                    }

                    return traitValue;
                }
                case ConditionType.CallExpression:
                    FunctionExpression callExp = (FunctionExpression) node;

                    FunctionInfo function = ExpressionOperations.GetFunction(callExp.Callee.Name);
                    if (function == null)
                    {
                        throw new Exception("Call expressions must be a known function. " +
                                            callExp.Callee.Name +
                                            " is unknown.");
                    }

                    // All arguments are computed eagerly, left to right, before the function runs;
                    // the count is not checked here, so a function indexing past them throws and
                    // the evaluation yields null.
                    var variables = new AbstractVariable[callExp.Arguments.Count];
                    for (int i = 0; i < callExp.Arguments.Count; i++)
                    {
                        variables[i] = ComputeNode(callExp.Arguments[i], valueStorage);
                    }

                    return function.ComputeResult(variables);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public AbstractVariable EvaluateExpression(BaseExpression condition, params IVariablesStorage[] valueStorage)
        {
            // The finally block ends the measurement on every path, including returns from the
            // catch blocks.
            MeasureController.MeasureStart("VerifyCondition()");
            try
            {
                var result = ComputeNode(condition, valueStorage);
                return result;
            }
            catch (TraitNullException caught)
            {
                // Each failure kind gets its own log level: a trait without a value logs plainly,
                // a nonexistent trait warns, and anything else logs an error with its stack trace.
                ConfigDebug.Log("Trait is not initialized yet." + caught.Message);
                return null;
            }
            catch (TraitDoesNotExist caught)
            {
                ConfigDebug.LogWarning(caught.Message);
                return null;
            }
            catch (Exception e)
            {
                ConfigDebug.LogError(
                    "Verify condition is failed. " +
                    "Error message: \"{0}\".\nStacktrace:\n{1}", e.Message, e.StackTrace);
                return null;
            }
            finally
            {
                MeasureController.MeasureEnd("VerifyCondition()");
            }
        }

        /// <summary>
        /// Failures and unset values both become false, so a false condition looks the same as a
        /// failed one. The final cast is outside EvaluateExpression's try, so a non-Boolean result
        /// throws InvalidCastException to the caller.
        /// </summary>
        public bool EvaluatePredicateExpression(BaseExpression condition, params IVariablesStorage[] valueStorage)
        {
            var variable = EvaluateExpression(condition, valueStorage);
            if (variable == null || !variable.HasValue)
            {
                return false;
            }

            return ExpressionsHelper.GetBool(variable);
        }
    }
}
