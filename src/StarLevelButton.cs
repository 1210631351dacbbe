using SharedCore;
using UnityEngine;

/// <summary>
/// The Play button of the level start dialog. With no life left (and no unlimited lives) it opens
/// the GetLives dialog instead of starting the level.
/// </summary>
public class StarLevelButton : MonoBehaviour
{
    public void OnClick()
    {
        ApiManager api = MonoSingleton<ApiManager>.Instance;
        if (api.Lives <= 0 && !api.UnlimitedLivesActive())
        {
            UIAssistant.Instance.ShowDialog("GetLives");
            return;
        }
        Messenger.Broadcast(MessengerEvents.GameFlow.OnLevelLoadRequest);
    }
}
