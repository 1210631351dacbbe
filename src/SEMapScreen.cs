/*
 * When the panel awakes, loads the seasonal-event map background image synchronously, using a file
 * name built from the current event id; for example, id 7 gives "segf7.jpg".
 */
using UnityEngine;
using I2.Loc;

public class SEMapScreen : DialogPanel
{
	public UnityEngine.UI.Image MapBackgroundImage;

	protected override void Awake()
	{
        // Without an assigned image this logs an error and loads nothing.
        if (MapBackgroundImage == null)
        {
            Debug.LogError( "Please assign MapBackground reference in editor on SEMapScreen script");
            return;
        }

        string bgName = "segf" + MonoSingleton<SEM>.Instance.GetEventId() + ".jpg";
        Debug.Log("OpenSEMapRoutine Background Loading Started" + bgName);
        FieldAssistant.main.LoadBackgroundSync(MapBackgroundImage, bgName);
        Debug.Log("OpenSEMapRoutine Background Loading Finished" + bgName);
    }
}
