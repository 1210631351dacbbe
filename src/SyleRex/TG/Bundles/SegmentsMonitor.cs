using System.Collections.Generic;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.General.Traits;

namespace SyleRex.TG.Bundles
{
    /// <summary>
    /// Tells the game events controller when a trait that a segment formula reads has changed: the
    /// target segment of an event, or a segment of one of its mutations. It lives on through the
    /// traits controller's event.
    /// </summary>
    public class SegmentsMonitor
    {
        private readonly GameEventsController gameEventsController;

        public SegmentsMonitor(GameEventsController gameEventsController, TraitsController traits)
        {
            this.gameEventsController = gameEventsController;
            traits.OnTraitChanged += OnTraitChanged;
        }

        private void OnTraitChanged(string changedTrait)
        {
            // A copy, since InvalidSegment may change the list of events.
            foreach (var data in gameEventsController.GameEvents.ToArray())
            {
                var gameEvent = data.GameEvent;
                if (gameEvent == null) continue;
                if (Reads(gameEvent.TargetSegment, changedTrait))
                {
                    gameEventsController.InvalidSegment(gameEvent.Id, true, null, null);
                }
                foreach (var mutation in gameEvent.Mutations)
                {
                    foreach (var segment in mutation.Segments)
                    {
                        if (Reads(segment.Formula, changedTrait))
                        {
                            gameEventsController.InvalidSegment(gameEvent.Id, false, mutation, segment);
                        }
                    }
                }
            }
        }

        private static bool Reads(BaseExpression formula, string trait)
        {
            if (formula == null) return false;
            var traits = new HashSet<string>();
            ExpressionsHelper.GetExpressionTraits(formula, traits);
            return traits.Contains(trait);
        }
    }
}
