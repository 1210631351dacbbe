/*
 * Shows the settings panel. When enabled, it loads the music, sound and notification toggles from
 * Config and runs each change handler once so that the toggle animations match. It shows the app
 * version and, when one is present, the user id. The help and privacy buttons open their pages.
 */
using JALDATIX;
using I2.Loc;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SettingsDialog : MonoBehaviour
{
    public Toggle musicToggle;
    public Toggle soundToggle;
    public Toggle notificationsToggle;
    public TextMeshProUGUI userIDtext;
    public TextMeshProUGUI appVersionText;
    public static bool NotOpenWebPage = false;
    public string helpURL = "https://support.example";
    public string privacyURL = "https://www.studio.example/en-us/privacy";

    void OnEnable()
    {
        // The music and sound toggles read as "on" when audio is not muted, so the stored mute
        // flag is inverted.
        musicToggle.isOn = !Config.Instance.IsMusicMute();
        soundToggle.isOn = !Config.Instance.IsSoundMute();
        notificationsToggle.isOn = Config.Instance.IsLocalNotificationsEnabled();

        // The handlers are called directly so that the animators show the loaded state. This also
        // writes the same values back to Config.
        OnMusicToggleChanged(musicToggle.isOn);
        OnSoundToggleChanged(soundToggle.isOn);
        OnNotificationToggleChanged(notificationsToggle.isOn);
        appVersionText.text = Application.version;
        if (!string.IsNullOrEmpty(ApiManager.PQID))
        {
            // When the id is empty, the label keeps its existing text.
            userIDtext.text = ApiManager.PQID;
        }
    }
    
    public void OnMusicToggleChanged(bool isOn)
    {
        musicToggle.animator.SetBool("isOn", isOn);
        musicToggle.animator.SetTrigger("Pressed");
        Config.Instance.MuteMusic(!isOn);
    }

    public void OnSoundToggleChanged(bool isOn)
    {
        soundToggle.animator.SetBool("isOn", isOn);
        soundToggle.animator.SetTrigger("Pressed");
        Config.Instance.MuteSound(!isOn);
    }

    public void OnNotificationToggleChanged(bool isOn)
    {
        notificationsToggle.animator.SetBool("isOn", isOn);
        notificationsToggle.animator.SetTrigger("Pressed");
        Config.Instance.EnableLocalNotifications(isOn);
    }

    void OpenUPL(string url)
    {
        // The static flag logs the URL instead of opening it.
        if (NotOpenWebPage)
            Debug.Log(url + " is opened.");
        else
            Application.OpenURL(url);
    }

    [JetBrains.Annotations.UsedImplicitly]
    public void OnPrivacyPolicyButtonPressed()
    {
        OpenUPL(privacyURL);
    }
    
    [JetBrains.Annotations.UsedImplicitly]
    public void OnHelpButtonPressed()
    {
        OpenUPL(helpURL);
    }
}
