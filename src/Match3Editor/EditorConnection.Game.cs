namespace Match3.Legacy
{
	public partial class EditorConnection
	{
		/// <summary>
		/// Level id 0 is the editor's test level.
		/// </summary>
		partial void LoadLevel (string levelData)
		{
			global::Level.LoadEditorLevel (LevelLayoutParser.ImportFromSource (levelData, 0));
		}
	}
}
