namespace Match3Editor
{
	/// <summary>
	/// What a CharmKing level file calls the item: the piece type index in piece_types, the layout
	/// code (exportCodeWithNet for a cell under a net), and the target name in type_counts. -1 when
	/// the item has none.
	/// </summary>
	public class CharmKingEditorContentDescription : EditorContentDescription
	{
		public int pieceType = -1;
		public int exportCode = -1;
		public int exportCodeWithNet = -1;
		public string targetName;
	}
}
