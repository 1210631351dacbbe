using UnityEngine.UI;

namespace Match3Editor
{
	[UnityEngine.RequireComponent (typeof(Button))]
	public class ToolButtonController : UnityEngine.MonoBehaviour
	{
		public Tool controlTool;

		private Button button;
		// Use this for initialization
		void Awake ()
		{
			button = GetComponent<Button> ();
		}

		// Update is called once per frame
		void Update ()
		{
			// Polled every frame; every button except the active tool's is interactable.
			button.interactable = ToolboxAssistant.Instance.activeTool != controlTool;
		}
	}
}
