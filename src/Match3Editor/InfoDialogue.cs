/*
 * Fills the help dialogue's label with a fixed list of keyboard shortcuts when the component
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	public class InfoDialogue : MonoBehaviour
	{
		public Text label;

		void Awake ()
		{
			// Each entry pads its name with spaces so the colons line up, which only works in a
			// monospaced font; blank lines split the list into file and edit, level, and tool
			// groups.
			var text = string.Empty;
			text += "New            : Ctrl+N\n";
			text += "Open           : Ctrl+O\n";
			text += "Save           : Ctrl+S\n";
			text += "Save As        : Ctrl+Shift+S\n";
			text += "Close          : Ctrl+W\n";
			text += "Undo           : Ctrl+Z\n";
			text += "Redo           : Ctrl+Shift+Z or Ctrl+Y\n";
			text += "Copy           : Ctrl+C\n";
			text += "Paste          : Ctrl+V\n";
			text += "Next Tab       : Ctrl+Left\n";
			text += "Previous Tab   : Ctrl+Right\n";
			text += "\n";
			text += "Properties     : Ctrl+G\n";
			text += "Run On Device  : Ctrl+R\n";
			text += "Quick Find     : Ctrl+F (Ctrl+Shift+F on Mac)\n";
			text += "\n";
			text += "Selection Tool : F1\n";
			text += "Brush Tool     : F2\n";
			text += "Erase Tool     : F3\n";

			label.text = text;
		}
	}
}
