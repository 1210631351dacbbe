namespace Match3Editor
{
	/// <summary>
	/// The editor's settings file, EditorConfig.json beside persistentDataPath.
	/// </summary>
	public class EditorConfigData
	{
	}
}
