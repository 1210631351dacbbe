/*
 * On Start, gives its canvas the game camera and its background image to FieldAssistant, then sets
 * the shared Loaded flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicFieldLoadHelper : MonoBehaviour
{

	public Image fieldBackgroundImage;
	public Canvas ourCanvas;

	private void Start() {
		ourCanvas.worldCamera = GameCamera.cam;
		FieldAssistant.main.backgroundImage = fieldBackgroundImage;
		Loaded = true;
	}

	public static bool Loaded = false;


}
