/*
 * On enable, creates one instance of MyTopUiPrefab under the scene object named
 * TargetUiContainerName, or at the scene root when that object is not found. It sizes the instance
 * to its anchors and, if AlsoShowUsualTopBar is set, also shows the "MainMenuTopBar" dialog. The
 * instance is destroyed on disable, so each enable builds a fresh one and shows the dialog again.
 * While enabled, the HideMapCanvas message destroys this whole object.
 */
using UnityEngine;

public class MyTopUi : MonoBehaviour
{
    [Tooltip("event skin top bar prefab, will be created and moved into folder named below..")]
    public GameObject MyTopUiPrefab;

    private GameObject created;

    [Tooltip("name of folder in Game scene, in which to put this top bar prefab.")]
    public string TargetUiContainerName = "UI-BottomTopBar";

    public bool AlsoShowUsualTopBar = true;

    private void OnEnable()
    {
        if (MyTopUiPrefab != null && created == null)
        {
            Transform parent = null;
            if (!string.IsNullOrEmpty(TargetUiContainerName))
            {
                GameObject container = GameObject.Find(TargetUiContainerName);
                if (container)
                {
                    parent = container.transform;
                }
            }
            created = Object.Instantiate(MyTopUiPrefab);
            if (created)
            {
                // With a null parent the instance stays at the scene root; position and scale are
                // then reset relative to the new parent.
                created.transform.SetParent(parent);
                created.transform.localPosition = Vector3.zero;
                created.transform.localScale = Vector3.one;
                created.SetActive(true);
                RectTransform rectTransform = created.GetComponent<RectTransform>();
                if (rectTransform)
                {
                    // Zero offsets put the edges exactly on the anchors, so with stretched anchors
                    // the bar fills its parent.
                    rectTransform.offsetMax = Vector2.zero;
                    rectTransform.offsetMin = Vector2.zero;
                }
                if (AlsoShowUsualTopBar)
                {
                    UIAssistant.Instance.ShowDialog("MainMenuTopBar");
                }
            }
        }
        // Subscribed on every enable, even when no prefab is set.
        SharedCore.Messenger.AddListener("MessengerEvents.SkinnableEventsHideMapCanvas", DestroyUI);
    }

    private void OnDisable()
    {
        SharedCore.Messenger.RemoveListener("MessengerEvents.SkinnableEventsHideMapCanvas", DestroyUI);
        if (created)
        {
            Object.Destroy(created);
            created = null;
        }
    }

    private void DestroyUI()
    {
        // Destroying the object also runs OnDisable, which removes the listener and destroys the
        // created instance.
        Object.Destroy(base.gameObject);
        Debug.LogError("DestroyUI() message received");
    }
}
