/*
 * Variable source for the expression evaluator: a prefix string plus a Try-style lookup keyed by
 * MemberExpression.
 */
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.General;


namespace SyleRex.TG.Bundles.Evaluator
{

    public interface IVariablesStorage
    {
        string VariablesPrefix { get; }
        bool TryGetVariable(MemberExpression identifier, out AbstractVariable result);
    }
}
