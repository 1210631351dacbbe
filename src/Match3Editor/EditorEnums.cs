namespace Match3Editor
{
	/// <summary>
	/// The games the editor makes levels for; None when no level is open.
	/// </summary>
	public enum GameType
	{
		None,
		CharmKing
	}

	public enum Tool
	{
		None,
		Select,
		Brush,
		Eraser,
		Picker
	}

	/// <summary>
	/// The severity of a status or dialog message.
	/// </summary>
	public enum MessageT
	{
		Info,
		Warning,
		Error
	}

	/// <summary>
	/// What an undo entry changed; see UndoRedoAssistant for what each one keeps.
	/// </summary>
	public enum OperationType
	{
		Brush,
		Erase,
		SelectionErase,
		CopyPaste,
		BoardAddRemove,
		SpawnGroupChange,
		TargetChange,
		LevelPropertiesChange
	}
}
