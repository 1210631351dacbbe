/*
 * A test hotkey for the super storm, Shift+D. If a SuperStormAssistant service instance exists,
 * its ActivateSuperStorm coroutine runs on that instance. Otherwise the test prefab is spawned
 * under the UI container and given the game camera.
 */
using UnityEngine;

public class StormTest : MonoBehaviour
{
    public GameObject StormUiPrefabForTest;
    public Camera GameCam;
    public Transform UiParentContainer;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown fires only on the frame D is pressed. GetKey only checks that LeftShift is
        // being held.
        if (Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.LeftShift))
        {
            
            // Unity's implicit bool check is false for both a null and a destroyed instance.
            if(MonoService<SuperStormAssistant>.Instance)
                MonoService<SuperStormAssistant>.Instance.StartCoroutine(MonoService<SuperStormAssistant>.Instance.ActivateSuperStorm());
            else
                LaunchSuperStorm();
        }

     
    }

    void LaunchSuperStorm()
    {
        if (StormUiPrefabForTest != null)
        {
            Log.Message ("StormTest spawn !");
            // The copy is parented to UiParentContainer and then switched on.
            GameObject go = GameObject.Instantiate (StormUiPrefabForTest, UiParentContainer);

            if (go != null)
            {
                go.SetActive (true);

                SuperStorm storm = go.GetComponentInChildren<SuperStorm> ();
                if (storm != null)
                {
                    // The camera is handed to the first SuperStorm found in the spawned hierarchy.
                    storm.SetGameCam (GameCam, true);
                }
            }


        }
    }
}
