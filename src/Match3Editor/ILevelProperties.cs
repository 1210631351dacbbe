namespace Match3Editor
{
	/// <summary>
	/// A panel that shows and edits a level's properties.
	/// </summary>
	public interface ILevelProperties
	{
		void Refresh (Level level);
	}
}
