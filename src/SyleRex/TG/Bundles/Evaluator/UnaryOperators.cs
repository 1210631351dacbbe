/*
 * Prefix operators for the expression evaluator. Each takes one evaluated operand, dispatches on
 * its VariableType and returns a fresh variable. Types an operator does not handle throw
 * ArgumentOutOfRangeException.
 */
using UnityEngine;
using System;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class UnaryMinus : UnaryOperatorInfo
    {
        public new const string IDENTIFIER = "-";

        public UnaryMinus() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable structure)
        {
            // Only Int and Double are accepted, and the result keeps the operand's numeric type:
            // negating Int64 5 gives Int64 -5.
            switch (structure.Type)
            {
                case VariableType.Int:
                    return new Int64Variable(-ExpressionsHelper.GetInt64(structure));
                case VariableType.Double:
                    return new Float64Variable(-ExpressionsHelper.GetFloat64(structure));
            }
            throw new ArgumentOutOfRangeException();
        }
    }

    public class UnaryNot : UnaryOperatorInfo
    {
        public new const string IDENTIFIER = "!";

        public UnaryNot() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable structure)
        {
            // Boolean is the only accepted type, so applying ! to a number throws.
            switch (structure.Type)
            {
                case VariableType.Boolean:
                    return new BoolVariable(!ExpressionsHelper.GetBool(structure));
            }

            throw new ArgumentOutOfRangeException();
        }
    }

    public abstract class UnaryOperatorInfo : BaseOperatorInfo
    {
        protected UnaryOperatorInfo(string name) : base(name) { }

        /// <summary>
        /// Unlike FunctionInfo, this takes a single operand rather than an array.
        /// </summary>
        public abstract AbstractVariable ComputeResult(AbstractVariable structure);
    }

    public class UnaryPlus : UnaryOperatorInfo
    {
        public new const string IDENTIFIER = "+";

        public UnaryPlus() : base(IDENTIFIER) { }

        public override AbstractVariable ComputeResult(AbstractVariable structure)
        {
            // Returns a new variable with the same value and type, so +x rejects the same
            // non-numeric types as -x.
            switch (structure.Type)
            {
                case VariableType.Int:
                    return new Int64Variable(ExpressionsHelper.GetInt64(structure));
                case VariableType.Double:
                    return new Float64Variable(ExpressionsHelper.GetFloat64(structure));
            }

            throw new ArgumentOutOfRangeException();
        }
    }
}
