/*
 * Popup that fills in a tale's title, description and image, then picks one of four button layouts
 * (locked, ready, downloading, not started) from TalesManager's prerequisite and download status.
 * UpdatePopupState makes that choice and is called again after every state change. StartDownload
 * first runs a backend reachability check, then asks TalesManager to load the tale's bundle and
 * starts a progress coroutine on TalesManager that fills the bar until the download is Ready. Two
 * static fields publish the downloading tale and its progress to other code. Analytics start and
 * end events are paired through one instance flag.
 */
using System;
using System.Collections;
using I2.Loc;
using SyleRex.TG;
using SyleRex.TG.Bundles;
using Downloader = SyleRex.TG.Bundles.Downloader;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SharedCore;

public class TalePreviewPopup : DialogPanel
{
    public GameObject BtnStart;
    public GameObject BtnUpdate;
    public GameObject BtnPlay;
    public GameObject BtnResume;

    public TextMeshProUGUI Title;
    public TextMeshProUGUI Description;

    public GameObject LockedState;
    private string lockedLocKey;
    
    public Image FlavorImage;
    public GameObject ProgressBarContainer;
    public Scrollbar ProgressBar;
    public float ProgressBarUpdateSeconds = 0.1f;

    /// <summary>
    /// -1 means no tale has been shown yet, so the first ShowScreen with an id always fills in the
    /// content.
    /// </summary>
    private int currentTaleId = -1;
    private string currentConfigPath;
    private TGBinaryStatus currentBinaryStatus;
    private WaitForSeconds waitForSeconds;
    
    private Coroutine downloadCoroutine;

    /// <summary>
    /// Static so other code can see which tale is downloading; set in StartDownload and cleared
    /// when the progress coroutine finishes.
    /// </summary>
    public static int? CurrentlyDownloadingTale;
    /// <summary>
    /// Fraction from 0 to 1 written by the progress coroutine on every poll and set to 1 at the
    /// end.
    /// </summary>
    public static float DownloadProgress;

    /// <summary>
    /// Set only when a download-start analytics event was sent, so an end event is sent only after
    /// a matching start.
    /// </summary>
    bool _pendingDownloadEvent;

    protected override void Awake()
    {
        base.Awake();
        ProgressBar.size = 0;
        // Passes this popup's transform to listeners of the bottom bar's reparenting event.
        Messenger.Broadcast("MainMenuBottomBarController.OnMoveTransformToParentHierarchy", transform);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        // Only the handle is dropped here, because the coroutine runs on TalesManager; with the
        // handle null, the next UpdatePopupState during a download starts a new progress loop.
        downloadCoroutine = null;
    }

    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);

        // With no arguments only the base show runs, and the previous content and buttons stay as
        // they were.
        if (input.Length <= 0)
        {
            return;
        }

        // input[0] must be a boxed int, or this cast throws.
        int taleId = (int) input[0];

        // Showing the same tale again skips the text and image but refreshes the buttons, because
        // its lock or download status may have changed.
        if (currentTaleId == taleId)
        {
            Debug.Log("TalePreviewPopup already initialized for tale id: " + taleId);
            UpdatePopupState();
            return;
        }

        currentTaleId = taleId;
        
        TaleCommonData taleMetadata = MonoService<TalesManager>.Instance.GetTaleCommonData(taleId);
        

        if (taleMetadata == null)
        {
            Debug.LogError("Can't populate TalePreviewPopup, metadata null for tale id: " + taleId);
            Close();
            return;
        }

        // Missing translations or sprite are logged, but the popup is still shown.
        Title.text = LocalizationManager.GetTermTranslation(taleMetadata.TaleNameLocKey);
        if (string.IsNullOrEmpty(Title.text))
        {
            Debug.LogError($"TalePreviewPopup title is null for tale {taleId}, key {taleMetadata.TaleNameLocKey}");
        }
        
        Description.text = LocalizationManager.GetTermTranslation(taleMetadata.PreviewDescriptionLocKey);
        if (string.IsNullOrEmpty(Description.text))
        {
            Debug.LogError($"TalePreviewPopup title is null for tale {taleId}, key {taleMetadata.PreviewDescriptionLocKey}");
        }
        
        FlavorImage.sprite = taleMetadata.PreviewSprite;

        if (FlavorImage.sprite == null)
        {
            Debug.LogError("TalePreviewPopup flavor image is null for tale " + taleId);
        }

        UpdatePopupState();
    }

    /// <summary>
    /// Checks run in a fixed order: lock first, then ready, then downloading, then not started.
    /// </summary>
    private void UpdatePopupState()
    {
        bool prereqMet = MonoService<TalesManager>.Instance.IsTaleUnlockPreqsMet(currentTaleId);
        if (!prereqMet)
        {
            var metadata = MonoService<TalesManager>.Instance.GetTaleCommonData(currentTaleId);
            // The locked message names only the first prerequisite tale.
            var lockingMetadata = MonoService<TalesManager>.Instance.GetTaleCommonData(metadata.PrerequisiteTaleIds[0]);
            lockedLocKey = lockingMetadata.TaleNameLocKey;
            ShowLocked();
            return;
        }
        
        bool wasStarted = false;
        currentBinaryStatus = MonoService<TalesManager>.Instance.GetTaleAssetTgBinaryStatus(currentTaleId, ref wasStarted, false);
        // With no status and no started load, nothing changes: the buttons keep their previous
        // layout and no state event is sent.
        if (currentBinaryStatus == null && wasStarted == false)
        {
            return;
        }
        
        // A started load counts as ready even when the status is null; the short-circuit keeps
        // Status from being read on null.
        if (wasStarted || currentBinaryStatus.Status == Downloader.DownloadStatus.Ready)
        {
            ShowReady();
        }
        else
        {
            // Example: 40 of 100 bytes ready gives the downloading layout whatever the status; 100
            // of 100 with a status other than in-progress gives not started.
            bool isDownloading = (currentBinaryStatus.ReadyBytes < currentBinaryStatus.TotalBytes) || (currentBinaryStatus.Status == Downloader.DownloadStatus.DownloadInProgress);
            if (isDownloading)
            {
                // The handle guard keeps repeated refreshes from starting a second polling loop
                // for the same download.
                if (downloadCoroutine == null)
                {
                    // Always start showing progress for the current tale if downloading
                    downloadCoroutine = MonoService<TalesManager>.Instance.StartCoroutine(UpdateDownloadProgress(currentBinaryStatus));
                }
                
                ShowDownloadInProgress();
            }
            else
            {
                ShowNotStarted();
            }
        }
        
        // Not reached after the locked or no-status early returns.
        Messenger.Broadcast("TalesManager.OnTaleBookStateUpdated");
    }

    private void ShowReady()
    {
        // Resume is shown if this tale is the vault's current tale, otherwise Play.
        bool isCurrent = MonoService<TalesManager>.Instance.VaultData.CurrentTaleId == currentTaleId;
        BtnStart.SetActive(false);
        BtnUpdate.SetActive(false);
        BtnPlay.SetActive(!isCurrent);
        BtnResume.SetActive(isCurrent);
        LockedState.SetActive(false);
        ProgressBarContainer.SetActive(false);
    }

    private void ShowDownloadInProgress()
    {
        BtnStart.SetActive(false);
        BtnUpdate.SetActive(false);
        BtnPlay.SetActive(false);
        BtnResume.SetActive(false);
        LockedState.SetActive(false);
        ProgressBarContainer.SetActive(true);
    }

    private void ShowNotStarted()
    {
        // A tale downloaded before gets Update instead of Start.
        var isTaleDownloaded = MonoService<TalesManager>.Instance.IsTalePreviouslyDownloaded(currentTaleId);
        BtnStart.SetActive(!isTaleDownloaded);
        BtnUpdate.SetActive(isTaleDownloaded);
        BtnPlay.SetActive(false);
        BtnResume.SetActive(false);
        LockedState.SetActive(false);
        ProgressBarContainer.SetActive(false);
    }

   

    private void ShowLocked()
    {
        BtnStart.SetActive(false);
        BtnUpdate.SetActive(false);
        BtnPlay.SetActive(false);
        BtnResume.SetActive(false);
        LockedState.SetActive(true);
        ProgressBarContainer.SetActive(false);
    }
    
    /// <summary>
    /// Localize callback: puts the prerequisite tale's translated name, chosen in UpdatePopupState,
    /// into the {0} slot of the locked text.
    /// </summary>
    public void OnLocalizeLockedText()
    {
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", LocalizationManager.GetTermTranslation(lockedLocKey));
    }

    IEnumerator UpdateDownloadProgress(TGBinaryStatus binary)
    {
        // The id is captured so that showing another tale mid-download does not change which tale
        // is marked downloaded.
        int taleId = currentTaleId;
        ProgressBar.size = 0;
        ShowDownloadInProgress();
        // Created once and reused, so ProgressBarUpdateSeconds is read only on the first run.
        if (waitForSeconds == null)
        {
            waitForSeconds = new WaitForSeconds(ProgressBarUpdateSeconds);
        }
        
        Debug.Log($"Tale {currentTaleId} asset bundle downloading...");

        // Polls the status until it reports Ready; the loop has no other exit.
        while (binary.Status != Downloader.DownloadStatus.Ready)
        {
            // Max with 1 avoids dividing by zero when TotalBytes is 0; for example 250 of 1000
            // bytes gives 0.25.
            DownloadProgress = binary.ReadyBytes / Mathf.Max((float)(binary.TotalBytes), 1);
            ProgressBar.size = DownloadProgress;
            yield return waitForSeconds;
        }

        MonoService<TalesManager>.Instance.MarkTaleDownloaded(taleId);
        
        Debug.Log($"Tale {taleId} asset bundle download finished");

        SendTaleDownloadFinishedEvent(taleId);
        
        DownloadProgress = 1f;
        CurrentlyDownloadingTale = null;
        // With the download now Ready, the refresh switches the popup to Play or Resume.
        UpdatePopupState();

        // One frame later the state event is sent again.
        yield return null;
        Messenger.Broadcast("TalesManager.OnTaleBookStateUpdated");
    }

    /// <summary>
    /// Everything below runs only after the reachability check succeeds; on failure only a warning
    /// is logged.
    /// </summary>
    public void StartDownload()
    {
        UIAssistant.main.DoBackendReachabilityPagesFlow((DateTime? success) =>
        {        
            bool wasStarted = false;
            var status = MonoService<TalesManager>.Instance.LoadTaleAssetBundleFromTg(currentTaleId, ref wasStarted, false);
            if (status != null)
            {
                // Counts as a new download when the load was not already started and the status is
                // unset or in progress; only then is the start event sent.
                bool wasNotStarted = !wasStarted && (status.Status == default || status.Status == Downloader.DownloadStatus.DownloadInProgress) ;
                if (wasNotStarted)
                {
                    SendTaleDownloadStartedEvent(currentTaleId);
                }
                
                CurrentlyDownloadingTale = currentTaleId;
                // The handle is stored so UpdatePopupState does not start a second loop for this
                // download.
                downloadCoroutine = MonoService<TalesManager>.Instance.StartCoroutine(UpdateDownloadProgress(status));
                Messenger.Broadcast("TalesManager.OnTaleBookStateUpdated");
            }
            else if (wasStarted)
            {
                UpdatePopupState();
            }
            else
            {
                Debug.LogError("No TGBinaryStatus returned for downloading tale id: " + currentTaleId);
            }
        }, () =>
        {
            Debug.LogWarning("No connection to download tale " + currentTaleId);
        }, true, false);
    }

    public void OnPlayOrResume()
    {
        // Play and Resume share this handler; the tale id travels with the broadcast.
        Messenger.Broadcast("TalesManager.OnTalesHubBookClicked", currentTaleId);
    }

    public override void Close()
    {
        // Closing hides the popup by its registered name through UIAssistant.
        UIAssistant.main.HideDialog("TalePreviewPopup");
    }
    
    public void SendTaleDownloadStartedEvent(int taleId)
    {
        // Marks a start as pending so the finishing coroutine knows to send the matching end.
        _pendingDownloadEvent = true;
        var eventArgs = TaleDownloadMonitor.TalesEventArgs.Create(taleId, CharmKingEventMonitor.EventActionType.Start);

        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<TaleDownloadMonitor>(
            eventArgs
        );
    }

    public void SendTaleDownloadFinishedEvent(int taleId)
    {
        // Without a pending start, for example when the loop was started from UpdatePopupState, no
        // end event is sent.
        if (!_pendingDownloadEvent)
        {
            return;
        }

        _pendingDownloadEvent = false;
        var eventArgs = TaleDownloadMonitor.TalesEventArgs.Create(taleId, CharmKingEventMonitor.EventActionType.End);
        
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<TaleDownloadMonitor>(
            eventArgs
        );
    }
}
