/*
 * Wraps an ExpressionExecutor and remembers predicate results for expressions that depend only on
 * traits. Each expression gets a cache entry on first use. For cacheable ones, the trait contexts
 * they read are indexed back to that entry, so a trait-change event clears just the affected
 * results and the next VerifyCondition recomputes them. Expressions that depend on anything else
 * keep an entry marked uncacheable and are evaluated on every call.
 */
using System.Collections.Generic;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class ExpressionExecutorWithCache
    {
        private readonly ExpressionExecutor executor;

        /// <summary>
        /// Keyed by the expression object. Uncacheable expressions get entries too, so the
        /// trait-only check runs once per expression.
        /// </summary>
        private readonly Dictionary<BaseExpression, CachedExpressionResult> cache =
            new Dictionary<BaseExpression, CachedExpressionResult>();

        /// <summary>
        /// A reverse index from trait context name to the cached results that read it. Only
        /// cacheable entries are listed here.
        /// </summary>
        private readonly Dictionary<string, List<CachedExpressionResult>> usedContexts =
            new Dictionary<string, List<CachedExpressionResult>>();

        public ExpressionExecutorWithCache(ExpressionExecutor executor)
        {
            this.executor = executor;
            // Subscribing here ties cache invalidation to the executor's traits for the whole life
            // of this wrapper.
            executor.Traits.OnTraitChanged += OnTraitChanged;
        }

        private void OnTraitChanged(string changedContext)
        {
            if (usedContexts.TryGetValue(changedContext, out List<CachedExpressionResult> expressionResults))
            {
                foreach (CachedExpressionResult expressionResult in expressionResults)
                {
                    // Only clears the value. The entry stays in both maps, so the next
                    // VerifyCondition re-evaluates and stores a fresh result.
                    expressionResult.InvalidateResult();
                }
            }
        }

        public void ClearCache()
        {
            // Both maps are dropped together so the reverse index never points at entries the
            // cache no longer holds.
            cache.Clear();
            usedContexts.Clear();
        }

        public void ClearCachedExpression(BaseExpression expression)
        {
            if (cache.TryGetValue(expression, out CachedExpressionResult storedResult))
            {
                if (storedResult.CachingIsPossible)
                {
                    // Unlinks the entry from every context it was indexed under before dropping
                    // it, so later trait changes do not touch a discarded result.
                    foreach (string context in storedResult.UsedContexts)
                    {
                        List<CachedExpressionResult> usedExpressions = usedContexts[context];
                        usedExpressions.Remove(storedResult);
                    }
                }
                cache.Remove(expression);
            }
        }

        public bool VerifyCondition(BaseExpression expression)
        {
            if (!cache.TryGetValue(expression, out CachedExpressionResult storedResult))
            {
                storedResult = AddNewExpressionToCache(expression);
            }

            if (!storedResult.CachingIsPossible)
            {
                return executor.EvaluatePredicateExpression(expression);
            }

            // Null means the result was never computed or was cleared by a trait change.
            if (storedResult.CachedResult == null)
            {
                bool verifyResult = executor.EvaluatePredicateExpression(expression);
                storedResult.SetResult(verifyResult);
                return verifyResult;
            }

            return storedResult.CachedResult.Value;
        }

        private CachedExpressionResult AddNewExpressionToCache(BaseExpression expression)
        {
            bool cachingIsPossible = ExpressionsHelper.ExpressionBasedOnlyOnTraits(expression);
            List<string> usedExpressionContexts = null;
            if (cachingIsPossible)
            {
                // Gathers the trait contexts into a new list that becomes the entry's
                // UsedContexts. Uncacheable entries keep null here and are never indexed.
                ExpressionsHelper.GetExpressionTraits(expression, usedExpressionContexts = new List<string>());
            }

            var storedResult = new CachedExpressionResult(cachingIsPossible, usedExpressionContexts);
            cache.Add(expression, storedResult);
            if (storedResult.CachingIsPossible)
            {
                FillUsedContexts(storedResult);
            }
            return storedResult;
        }

        private void FillUsedContexts(CachedExpressionResult storedResult)
        {
            foreach (string context in storedResult.UsedContexts)
            {
                if (!usedContexts.TryGetValue(context, out List<CachedExpressionResult> cachedExpressionResults))
                {
                    cachedExpressionResults = new List<CachedExpressionResult>();
                    usedContexts.Add(context, cachedExpressionResults);
                }
                // A context listed twice adds the same entry twice. Invalidating twice does no
                // harm, and ClearCachedExpression removes one occurrence per listing.
                cachedExpressionResults.Add(storedResult);
            }
        }

        private class CachedExpressionResult
        {
            public readonly bool CachingIsPossible;
            public readonly List<string> UsedContexts;

            public CachedExpressionResult(bool cachingIsPossible, List<string> usedContexts)
            {
                CachingIsPossible = cachingIsPossible;
                UsedContexts = usedContexts;
            }

            public bool? CachedResult { get; private set; }

            public void SetResult(bool cachedResult)
            {
                CachedResult = cachedResult;
            }

            public void InvalidateResult()
            {
                CachedResult = null;
            }
        }
    }
}
