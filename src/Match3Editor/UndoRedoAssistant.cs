using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
	/// <summary>
	/// Plays back the active level's undo log (LogData, handed over on each level switch). Undo
	/// puts an entry's oldValue back and Redo its newValue; the level gets copies, so the log's
	/// snapshots serve any number of undos and redos. A new entry drops those after the current
	/// one. What each entry keeps:
	/// Brush, Erase: board index, Tile, Tile, row, col.
	/// SelectionErase, CopyPaste: level, Tile[,], Tile[,], board index.
	/// BoardAddRemove: level.boards, List&lt;Board&gt;, List&lt;Board&gt;.
	/// SpawnGroupChange: level, List&lt;SpawnGroup&gt;, List&lt;SpawnGroup&gt;, then the group and
	/// element indices, or the boards before and after when a group was deleted.
	/// TargetChange: board index, List&lt;BoardTargetData&gt;, List&lt;BoardTargetData&gt;.
	/// LevelPropertiesChange: level, properties, properties, the properties panel.
	/// </summary>
	public class UndoRedoAssistant : MonoSingleton<UndoRedoAssistant>
	{
		public UndoRedoLogData LogData { get; set; }

		public void CreateUndoRedoLog (object target, OperationType type, object oldValue, object newValue, object customData1 = null, object customData2 = null)
		{
			var next = LogData.currentStateIndex + 1;
			LogData.operationList.RemoveRange (next, LogData.operationList.Count - next);
			LogData.operationList.Add (new UndoRedoData { target = target, type = type, oldValue = oldValue, newValue = newValue, customData1 = customData1, customData2 = customData2 });
			LogData.currentStateIndex = next;
		}

		public void Undo ()
		{
			if (MonoSingleton<LevelAssistant>.Instance.GetActiveLevel () != null && LogData.currentStateIndex >= 0) {
				Apply (LogData.operationList [LogData.currentStateIndex--], true);
			}
		}

		public void Redo ()
		{
			if (MonoSingleton<LevelAssistant>.Instance.GetActiveLevel () != null && LogData.currentStateIndex + 1 < LogData.operationList.Count) {
				Apply (LogData.operationList [++LogData.currentStateIndex], false);
			}
		}

		private void Apply (UndoRedoData data, bool undo)
		{
			var level = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel ();
			var value = (undo ? data.oldValue : data.newValue).DeepCopy ();

			switch (data.type) {
			case OperationType.Brush:
			case OperationType.Erase:
				var tile = level.boards [(int)data.target].tiles [(int)data.customData1, (int)data.customData2];
				tile.layers = ((Tile)value).layers;
				tile.UpdateVisual (true);
				break;
			case OperationType.SelectionErase:
			case OperationType.CopyPaste:
				var tiles = (Tile[,])value;
				foreach (var t in level.boards [(int)data.customData1].tiles) {
					t.layers = tiles [t.row, t.col].layers;
					t.UpdateVisual ();
				}
				break;
			case OperationType.BoardAddRemove:
				level.boards.Clear ();
				level.boards.AddRange ((List<Board>)value);
				level.SetNonSerializedReferences ();
				level.UpdateBoards ();
				break;
			case OperationType.SpawnGroupChange:
				level.spawnGroups = (List<SpawnGroup>)value;
				var boards = (undo ? data.customData1 : data.customData2) as List<Board>;
				if (boards != null) {
					level.UpdateBoardData (boards.DeepCopy ());
				}
				// Keeps the panels of the changed group and element open, as the edit did.
				MonoSingleton<SpawnGroupAssistant>.Instance.lastEditedSpawnGroupIndex = data.customData1 as int? ?? -1;
				MonoSingleton<SpawnGroupAssistant>.Instance.lastEditedSpawnGroupElementIndex = data.customData2 as int? ?? -1;
				MonoSingleton<SpawnGroupAssistant>.Instance.Refresh (level);
				break;
			case OperationType.TargetChange:
				var board = level.boards [(int)data.target];
				board.targets.Clear ();
				board.targets.AddRange ((List<BoardTargetData>)value);
				board.container.GetComponentInChildren<BoardTargetAssistant> ().Refresh (level);
				break;
			case OperationType.LevelPropertiesChange:
				((CharmKingLevel)data.target).properties = (CharmKingLevelPropertiesData)value;
				// A closed panel binds the level's properties when it opens again.
				var panel = (GameObject)data.customData1;
				if (panel.activeInHierarchy) {
					panel.GetComponent<ILevelProperties> ().Refresh (level);
				}
				break;
			}
		}
	}
}
