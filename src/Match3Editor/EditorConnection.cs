using UnityEngine;

namespace Match3.Legacy
{
	/// <summary>
	/// The game's end of the integrated level editor: the editor hands it a level (the text of a
	/// level file) to play, then closes. The hand-over to the game's Level is in
	/// EditorConnection.Game.cs.
	/// </summary>
	public partial class EditorConnection : MonoSingleton<EditorConnection>
	{
		/// <summary>
		/// The editor's root object in the game's scene.
		/// </summary>
		public GameObject integratedEditor;

		public void LoadEditorLevel (string levelData)
		{
			LoadLevel (levelData);
		}

		partial void LoadLevel (string levelData);

		/// <summary>
		/// Hiding the editor gives the input back to the game (EditorAssistant.OnDisable).
		/// </summary>
		public void CloseIntegratedEditor ()
		{
			integratedEditor.SetActive (false);
		}
	}
}
