/*
 * Holds one game's editor settings as inspector-set fields on a scene component, which FileIO
 * fetches per game type through EditorAssistant.GetConfig.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
	public class GameConfig : MonoBehaviour
	{
		[Header ("Game")]
		public string name;

		[Header ("Content")]
		public ContentLoaderMonoBehaviour contentLoader;

		public List<string> layers;
		public string baseLayer;
		public string spawnLayer;
		public string pieceLayer;


		[Header ("Dialogues")]
		public GameObject propertiesDialogue;

		/// <summary>
		/// FileIO.Read compares this with a file's extension after removing the dot, so it is
		/// written without a leading dot.
		/// </summary>
		[Header ("File Extension Settings")]
		public string fileExtension;
		public string legacyFileExtension;

		[Header ("Config")]
		public int minRowColCount = 1;
		public int maxRowColCount = 9;
		public int defaultRowColCount = 9;
		public int minSpawnGroupCount = 1;
		public int maxSpawnGroupCount = 1;
		public int minTargetCount = 1;
		public int maxTargetCount = 4;
		public bool addRandomPieceForSpawnGroups;
		public bool alwaysShowSpawnGroupOptions;
		public bool supportMultiBoard;
		public bool supportSpawnGroupType;
		public bool supportSpawnGroupElementOptions;
	}
}
