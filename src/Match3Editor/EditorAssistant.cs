using System.Collections;
using UnityEngine;
using SFB;
using Match3Editor;

namespace Match3Editor {
	public class EditorAssistant : MonoSingleton<EditorAssistant> {
		// gameObject prefabs for each game types.
		[Header("Game Configs")]
		public GameObject charmKingConfig;

		// dialogues
		[Header("UI")]
		public GameObject newLevelDialogue;
		public GameObject closeLevelDialogue;
		public GameObject quickFindDialogue;
		public GameObject newBoardDialogue;
		public GameObject messageDialogue;
		public GameObject messageConsoleDialogue;
		public GameObject quitDialogue;
		public GameObject infoDialog;
		public GameObject text;

		// default icon items
		[Header("Default Items")]
		public GameObject level;
		public GameObject board;
		[Space]
		public GameObject tile;
		public GameObject menuButton;
		public GameObject tabButton;
		public GameObject itemButton;
		public GameObject itemImage;
		public GameObject layerLine;

		// tool icons for customize cursor
		[Header("Cursor Icons")]
		public Texture2D brushIcon;
		public Texture2D eraserIcon;
		public Texture2D pickerIcon;
		public Texture2D selectIcon;

		private int _screenWidth, _screenHeight; // screen width and height
		private bool _allowQuit;

		protected override void Awake() {
			base.Awake();
		}

		/// <summary>
		/// Initializes the assistants and the importer/exporter in this order.
		/// </summary>
		private void Start() {
			MonoSingleton<ItemAssistant>.Instance.Init();
			MonoSingleton<StatusAssistant>.Instance.Init();
			MonoSingleton<SpawnGroupAssistant>.Instance.Init();
			MonoSingleton<ToolboxAssistant>.Instance.Init();
			CharmKingImporterExporter.Init();

			quickFindDialogue.SetActive(true); // need to active object once to avoid null ref error
			// Opening and then hiding the menu runs its Awake and OnEnable once and removes the
			// blocker that OnEnable created.
			OpenContextMenu(null);
			ContextMenuAssistant.Instance.HideContextMenu();

			// detect screen size change
			_screenWidth = Screen.width;
			_screenHeight = Screen.height;
			// The size is checked now and then every 0.5 s. Each change triggers one item scroll
			// refresh.
			InvokeRepeating("CheckScreenSize", 0f, 0.5f);
		}

		private void OnEnable() {
			// Game input stays off while the editor is enabled and comes back when it is disabled.
			ControlAssistant.main.EnableAllInput(false);
		}

		private void OnDisable() {
			ControlAssistant.main.EnableAllInput(true);
		}

		// detect if game should be quit.
		public override void OnApplicationQuit() {
			// The first quit request is cancelled so the dialog can run. The routine then sets
			// _allowQuit and calls Quit again, and that second call passes straight through here.
			if (_allowQuit) {
				base.OnApplicationQuit();
				return;
			}
			Application.CancelQuit();
			StartCoroutine(OnApplicationQuitRoutine());
		}

		// create either save and quit or just quit on dialog
		private IEnumerator OnApplicationQuitRoutine() {
			if (MonoSingleton<LevelAssistant>.Instance.IsThereAnyUnsavedLevel()) {
				MonoSingleton<UIAssistant>.Instance.OpenDialogue(quitDialogue);
				QuitDialogue quitScript = quitDialogue.GetComponent<QuitDialogue>();
				yield return StartCoroutine(quitScript.RunRoutine());
				// The dialog may already have closed itself, so it is closed here only if it is
				// still open.
				if (quitDialogue.activeInHierarchy) {
					MonoSingleton<UIAssistant>.Instance.CloseDialogue(quitDialogue);
				}
				
				// `cancel` to be pressed, don't quit the game.
				if (quitScript.state == QuitDialogue.State.Cancel) {
					// Because _allowQuit stays false after Cancel, the next quit request asks
					// again.
					yield break;
				}
			}
			_allowQuit = true;
			Application.Quit();
		}

		// resize item scroll when screen changed
		private void CheckScreenSize() {
			if (_screenWidth != Screen.width || _screenHeight != Screen.height) {
				_screenWidth = Screen.width;
				_screenHeight = Screen.height;
				StartCoroutine(SetItemScrollContentSize());
			}
		}

		// open context menu on which tile, position is mouse position
		public void OpenContextMenu(Tile tile) {
			// GameObject.Find only returns active objects, so "Common" must be active. ContextMenu
			// is found with Transform.Find, which also finds inactive children.
			Transform contextMenuTrans = GameObject.Find("Canvas/UI/Common").transform.Find("ContextMenu");

			contextMenuTrans.transform.position = Input.mousePosition;
			contextMenuTrans.gameObject.SetActive(true);
			MonoSingleton<ContextMenuAssistant>.Instance.lastClickedTile = tile;
		}

		// open inspect panel via context menu
		public void OpenInspectPanel() {
			if (MonoSingleton<ToolboxAssistant>.Instance.activeTool != Tool.Select) {
				return;
			}
			Transform canvas = GameObject.Find("Canvas/UI/Common").transform;
			Transform inspectPanelTrans = canvas.Find("InspectPanel");
			inspectPanelTrans.gameObject.SetActive(true);
			// lastClickedTile can be null, for example after the call in Start.
			MonoSingleton<TileInspector>.Instance.Inspect(MonoSingleton<ContextMenuAssistant>.Instance.lastClickedTile);
		}

		// reset item scroll to original size when screen size changed
		private IEnumerator SetItemScrollContentSize() {
			yield return new WaitForSeconds(0.1f); // has to delay a short moment to get correct anchor position.
			string currentLayer = MonoSingleton<ItemAssistant>.Instance.currentScrollContentLayer;
			// An empty current layer falls back to "piece".
			MonoSingleton<ItemAssistant>.Instance.UpdateItemScrollContent(MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().type, currentLayer == string.Empty ? "piece" : currentLayer);
		}

		// get config of current game type
		public GameConfig GetConfig(GameType type) {
			GameConfig config = null;
			// Only CharmKing has a config. Any other type returns null, and so does
			// GetWriteFileExtensions.
			switch (type) {
			case GameType.CharmKing:
				config = charmKingConfig.GetComponent<GameConfig>();
				break;
			default:
				break;
			}
			return config;
		}

		// get config of active level
		public GameConfig GetActiveLevelConfig() {
			return GetConfig(MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().type);
		}

		// get reading extension
		public ExtensionFilter[] GetReadFileExtensions() {
			// The read filter always uses the CharmKing extension, whatever the active level is.
			return new ExtensionFilter[] { new ExtensionFilter("Editor File", GetConfig(GameType.CharmKing).fileExtension) };
		}

		// get writing extension
		public ExtensionFilter[] GetWriteFileExtensions(GameType type) {
			switch (type) {
			case GameType.CharmKing:
				return new ExtensionFilter[] { new ExtensionFilter("Charm King File", GetConfig(GameType.CharmKing).fileExtension) };
			default:
				break;
			}
			return null;
		}

		// show about info
		public void OpenCloseInfoWindow() {
			MonoSingleton<UIAssistant>.Instance.OpenDialogue(infoDialog);
		}
	}
}
