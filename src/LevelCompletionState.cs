/*
 * Whether a level is not completed, completed in the current game, or completed in an earlier one.
 */
using UnityEngine;

public enum LevelCompletionState
{
    NotCompleted,

    CompletedOnCurrentGame,

    CompletedPriorToCurrentGame,
}
