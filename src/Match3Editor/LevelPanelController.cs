/*
 * Handles clicks on the level panel and adds boards to the active level with an undo record.
 */
using Match3Editor;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Match3Editor
{
	public class LevelPanelController : MonoBehaviour, IPointerClickHandler
	{
		public void AddBoardToLevel (int row = 9, int col = 9)
		{
			var level = MonoSingleton<LevelAssistant>.main.GetActiveLevel ();

			// The board list is deep-copied before the change and again after it, which gives the
			// undo log separate before and after snapshots for OperationType.BoardAddRemove.
			var oldData = level.boards.DeepCopy ();

			var b = level.CreateBoard (row, col);
			level.SetNonSerializedReferences ();

			level.CreateStandartLayoutForBoard (b);
			level.UpdateBoards ();

			MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog (level.boards, OperationType.BoardAddRemove, oldData, level.boards.DeepCopy ());
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			MonoSingleton<SpawnGroupAssistant>.Instance.ClosePanels ();
			MonoSingleton<ToolboxAssistant>.Instance.ClearSelection ();
		}

		public void ResetScrollViewPosition ()
		{
			gameObject.GetComponent<UnityEngine.UI.ScrollRect> ().horizontalNormalizedPosition = 0.5f;
		}
	}
}
