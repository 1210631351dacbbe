/*
 * Supplies static helpers for expression trees: two recursive walks over the node types and typed
 * readers that unwrap variables. ExpressionBasedOnlyOnTraits reports whether a tree avoids the Now
 * function, and GetExpressionTraits gathers the member names in a tree into a caller's collection.
 * Each reader casts an AbstractVariable to one concrete class and returns its value, so a wrongly
 * typed argument to an operator or function throws InvalidCastException.
 */
using System.Collections.Generic;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Json;
using SyleRex.TG.General;
using System;

namespace SyleRex.TG.Bundles.Evaluator
{
    public static class ExpressionsHelper
    {
        public const double DOUBLE_TOLERANCE = 1e-13;

        /// <summary>
        /// Returns false only when a Now call appears somewhere in the tree, function arguments
        /// included. Literals, members of any prefix and every other function count as trait-based.
        /// </summary>
        public static bool ExpressionBasedOnlyOnTraits(BaseExpression expression)
        {
            switch (expression.ConditionType)
            {
                case ConditionType.UnaryExpression:
                    var unary = (UnaryExpression) expression;
                    if (!ExpressionBasedOnlyOnTraits(unary.Argument))
                    {
                        return false;
                    }

                    break;
                case ConditionType.BinaryExpression:
                case ConditionType.LogicalExpression:
                    var binary = (BinaryExpression) expression;
                    if (!ExpressionBasedOnlyOnTraits(binary.Left) || !ExpressionBasedOnlyOnTraits(binary.Right))
                    {
                        return false;
                    }

                    break;
                case ConditionType.ConditionalExpression:
                    var ternaryExp = (TernaryExpression) expression;
                    if (!ExpressionBasedOnlyOnTraits(ternaryExp.Test) ||
                        !ExpressionBasedOnlyOnTraits(ternaryExp.Consequent) ||
                        !ExpressionBasedOnlyOnTraits(ternaryExp.Alternate))
                    {
                        return false;
                    }

                    break;
                case ConditionType.CallExpression:
                    FunctionExpression fExp = (FunctionExpression) expression;
                    // A Now call ends the walk at once with false, before its arguments are
                    // visited.
                    if (fExp.Callee.Name == NowFunc.IDENTIFIER)
                    {
                        return false;
                    }

                    foreach (var arg in fExp.Arguments)
                    {
                        if (!ExpressionBasedOnlyOnTraits(arg))
                        {
                            return false;
                        }
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Adds the Name of every member node in tree order, including members that are later
        /// resolved from storages rather than traits; literals add nothing. The collection decides
        /// duplicates: for a &gt; 1 &amp;&amp; a &lt; 5 a List receives a twice, a HashSet once.
        /// </summary>
        public static void GetExpressionTraits(BaseExpression expression, ICollection<string> traits)
        {
            InternalGetExpressionMembers(expression, traits);
        }

        private static void InternalGetExpressionMembers(BaseExpression node, ICollection<string> expressionMembers)
        {
            switch (node.ConditionType)
            {
                case ConditionType.UnaryExpression:
                    var unary = (UnaryExpression) node;
                    InternalGetExpressionMembers(unary.Argument, expressionMembers);
                    break;
                case ConditionType.BinaryExpression:
                case ConditionType.LogicalExpression:
                    var binary = (BinaryExpression) node;
                    InternalGetExpressionMembers(binary.Left, expressionMembers);
                    InternalGetExpressionMembers(binary.Right, expressionMembers);
                    break;
                case ConditionType.ConditionalExpression:
                    var ternaryExp = (TernaryExpression) node;
                    InternalGetExpressionMembers(ternaryExp.Test, expressionMembers);
                    InternalGetExpressionMembers(ternaryExp.Consequent, expressionMembers);
                    InternalGetExpressionMembers(ternaryExp.Alternate, expressionMembers);
                    break;
                case ConditionType.MemberExpression:
                    MemberExpression bExp = (MemberExpression) node;

                    expressionMembers.Add(bExp.Name);
                    break;
                case ConditionType.CallExpression:
                    FunctionExpression fExp = (FunctionExpression) node;
                    foreach (var arg in fExp.Arguments)
                    {
                        InternalGetExpressionMembers(arg, expressionMembers);
                    }

                    break;
            }
        }

        public static long GetInt64(AbstractVariable variable)
        {
            return ((Int64Variable) variable).Value.Value;
        }

        public static double GetFloat64(AbstractVariable variable)
        {
            return ((Float64Variable) variable).Value.Value;
        }

        /// <summary>
        /// Returns a Float64Variable's value as it is and otherwise reads an Int64Variable widened
        /// to double; any other variable type throws in the cast.
        /// </summary>
        public static double GetNumber(AbstractVariable variable)
        {
            if (variable is Float64Variable)
            {
                return GetFloat64(variable);
            }

            return GetInt64(variable);
        }

        public static string GetString(AbstractVariable variable)
        {
            return ((StringVariable) variable).Value;
        }

        public static DateTime GetDateTime(AbstractVariable variable)
        {
            return ((DateTimeVariable) variable).Value.Value;
        }

        public static bool GetBool(AbstractVariable variable)
        {
            return ((BoolVariable) variable).Value.Value;
        }

        /// <summary>
        /// An Int64Variable is compared exactly with zero; any other variable is read as a
        /// Float64Variable and counts as zero when its magnitude is below DOUBLE_TOLERANCE, so
        /// 1e-14 counts and 1e-12 does not.
        /// </summary>
        public static bool IsZeroNumber(AbstractVariable variable)
        {
            if (variable is Int64Variable)
            {
                return GetInt64(variable) == 0;
            }

            return Math.Abs(GetFloat64(variable)) < DOUBLE_TOLERANCE;
        }
    }
}
