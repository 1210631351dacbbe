/*
 * Shows a win-streak popup: an animated flavor area spawned from an asset and a text line built
 * from the active streak event. The flavor area is spawned once at Start; animation and text are
 * set on every enable and again right after spawning. With no streak the text invites the player
 * to start one, otherwise it shows the count. The Lets Go button closes the popup and starts the
 * current main-map level.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SunshineStreakDialog : DialogPanel
{
#pragma warning disable 649
    [SerializeField] public AssetByGuidSpawnObject GuidObjectSpawner;

    [SerializeField] public TextMeshProUGUI TitleText;

    [SerializeField] public TextMeshProUGUI DescripText;
    
#pragma warning restore 649

    [LocalizationKey]
    public string TextKeyStreakCount = "i2 Key, Streak Count {0}";
    public string numberPattern = "{0}";
    [LocalizationKey]
    public string TextKeyStreakGoOn = "i2 Key, Go on a win streak to get free boosts!";

    private SunshineWindow sunny;
    private Animator sunnyAnim;

    /// <summary>
    /// When true, each setup cycles the animation state through 0 to 3 instead of reading the
    /// event.
    /// </summary>
    private static bool quickCheatTest = false;
    private static int curr = -1;

    private void Start()
    {
        if (sunny == null)
        {
            // Spawns only once; later enables reuse the cached components.
            LoadFlavourArea();
        }
    }

    public void Quit()
    {
        Log.Message("Sunshine quit!");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        DoStreakSetup();
    }

    /// <summary>
    /// On the first enable, before Start has spawned the flavor area, only the text is set;
    /// LoadFlavourArea reruns this to start the animations.
    /// </summary>
    private void DoStreakSetup()
    {
        if (quickCheatTest)
        {
            // Starting from -1, successive calls give 0, 1, 2, 3, then wrap to 0.
            curr++;
            if (curr == 4)
            {
                curr = 0;
            }

            if (sunnyAnim != null)
            {
                sunny.InitAnims(curr);
            }
        }
        else
        {
            if (sunnyAnim != null)
            {
                var streakCount = 0;
                var se = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
                if (se != null)
                {
                    // The animations use the current streak, while the text below uses the
                    // collected visual count; these values can differ.
                    streakCount = se.CurrentStreak;
                }

                sunny.InitAnims(streakCount);
            }
        }

        var streak = GetStreakCount();
        var txt = string.Empty;
        // Zero selects the encouragement line; any other count fills the count line.
        if (streak == 0)
        {
            txt = I2.Loc.LocalizationManager.GetTermTranslation(TextKeyStreakGoOn);
            if (string.IsNullOrEmpty(txt))
            {
                txt = TextKeyStreakGoOn;
            }
        }
        else
        {
            txt = I2.Loc.LocalizationManager.GetTermTranslation(TextKeyStreakCount);
            if (string.IsNullOrEmpty(txt))
            {
                txt = TextKeyStreakCount;
            }

            // Substitutes the count into the pattern, so a streak of 3 turns {0} into 3.
            txt = txt?.Replace(numberPattern, streak.ToString());
        }

        // An empty result leaves the previous text in place.
        if (!string.IsNullOrEmpty(txt))
        {
            DescripText.text = txt;
            DescripText.SetAllDirty();
        }
    }

    private void LoadFlavourArea()
    {
        var stuff = GuidObjectSpawner.LoadAndSpawnObject();
        if (stuff != null)
        {
            sunny = stuff.GetComponentInChildren<SunshineWindow>();
            sunnyAnim = stuff.GetComponentInChildren<Animator>();
        }
        else
        {
            Log.Error($"SunshineStreakDialog StreakEventFlavorArea failed to load");
        }

        if (sunnyAnim != null)
        {
            DoStreakSetup();
        }
    }

    public static int GetStreakCount()
    {
        var streakCount = 0;
        var se = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
        if (se != null)
        {
            streakCount = se.GetCollectedVisual();
        }
        // Returns 0 when no SunshineStreak event is active.
        return streakCount;
    }
    
    public override void ShowScreen(params object[] input)
    {
        // Missing or null input leaves the dialog's state unchanged.
        if (input == null || input.Length <= 0 || input[0] == null) return;
        try
        {
            _activeEvent = input[0] as SunshineStreakEvent;
            // An exception here is logged without clearing the event already set above.
            onClosed = input[1] as Action;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public static void Show(ChallengeEvent activeEvent, Action sequenceComplete)
    {
        UIAssistant.Instance.ShowDialog("StreakEventPopup", activeEvent, sequenceComplete);
    }

    private SunshineStreakEvent _activeEvent;

    public void OnLetsGoPressed()
    {
        Log.Message("Sunshine LETS GO!");
        UIAssistant.main.RemoveDialogFromStack("StreakEventPopup");
        AudioAssistant.Shot("UIButton");
        
        // Starts whichever level the ApiManager currently reports, not one chosen by this dialog.
        int levelId = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        Level.LoadAndStartMainMapLevel(levelId, false, false);
    }
    
}
