/*
 * Runs a timed sequence on start. It loads a scene from a bundle reference, spawns an object, then
 * unloads the scene and asks for its bundle to be released. A frame or a second passes between the
 * steps, so they run in that order across several frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AbmTestScript : MonoBehaviour
{
    public AssetByGuidBundleReference ObjGuidRef;

    public AssetByGuidBundleReference SceneGuidRef;

    public AssetByGuidBundleReference[] MessOfGuidRefs;

    public string TestingBundleName = "abmtesting";

    public string TestingSceneBundleName = "abmtestingscene";

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return null;

        ContentAssistant.main.LoadSceneAssetAsync(SceneGuidRef, true, null);

        yield return new WaitForSeconds(1.0f);

        ContentAssistant.main.LoadAndInstantiateResourceAsync(ObjGuidRef, null, Vector3.back, Quaternion.identity, null, null);

        yield return new WaitForSeconds(1.0f);

        // The scene is unloaded by AssetName, so that name must match the name of the loaded
        // scene.
        SceneManager.UnloadSceneAsync(SceneGuidRef.AssetName);

        yield return null;

        // The bundle release is requested one frame after the scene unload starts.
        ContentAssistant.main.RequestUnloadAssetBundle(SceneGuidRef.AssetBundleName);
    }
}
