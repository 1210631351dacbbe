/*
 * Base for limited-time events that queue an announcement dialog on the main map. The constructor
 * subscribes to the app-launch request, the map-progression request and level start, and Cleanup
 * removes the same three handlers. When a request arrives and its HasPending check passes, a
 * dialog operation and an input-lock operation are built at DialogPriority and broadcast in that
 * order on the add-operation channel. The dialog runs ShowAnnouncement, which subclasses override,
 * and the level recorded at level start feeds CheckShowOnUnlock.
 */
using System.Collections;
using SharedCore;
using UnityEngine;

public abstract class EventBaseAnnouncable : LimitedTimeEventAssistant.EventBase {
    /// <summary>
    /// Seconds of input lock queued after each announcement; subclasses change it by overriding
    /// InputLockTime.
    /// </summary>
    private const float _inputLockTime = .5f;
    /// <summary>
    /// Level recorded at the last level start; it stays -1 until then, so CheckShowOnUnlock first
    /// compares 0 with UnlockLevel.
    /// </summary>
    private int _lastLevelForProgression = -1;

    protected EventBaseAnnouncable(SyleRex.TG.TGBaseGameEvent gameEvent) : base(gameEvent) {
        // Channel names come from the virtual properties below, so a subclass override changes
        // what is subscribed here, and Cleanup reads the same names to unsubscribe.
        SharedCore.Messenger.AddListener(SceduleDialogsForAppLaunchRequest, this.ScheduleDialogsForAppLaunch);
        SharedCore.Messenger.AddListener(SceduleDialogsForMapProgressionRequest, this.SceduleDialogsForMapProgression);
        SharedCore.Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, this.SetLastLevelForProgression);
    }
    
    protected virtual string SceduleDialogsForAppLaunchRequest { get { return "MessengerEvents.MainMapStateSceduleDialogsForAppLaunch"; } } 
    protected virtual string SceduleDialogsForMapProgressionRequest { get { return "MessengerEvents.MainMapStateSceduleDialogsForMapProgression"; } }
    /// <summary>
    /// Channel on which both queued operations are broadcast.
    /// </summary>
    protected virtual string AddOperation_FlowOperationBase { get { return "MessengerEvents.MainMapStateAddOperation"; } }
    
    /// <summary>
    /// False unless a subclass overrides it, so only such subclasses announce on map progression.
    /// </summary>
    protected virtual bool ShowMapProgressionAnnouncement { get; set; }
    
    /// <summary>
    /// Sum of the event type's enum value and the region's announcement offset; e.g. type value 3
    /// and offset 100 give 103.
    /// </summary>
    protected virtual int DefaultDialogPriority{ get { return (int) GetEventType() + RegionManager.GetFlowPriority(MapFlowPriorityType.EventsAnnouncementsOffset); } }
    public int DialogPriority { 
        get { 
            int priority = DefaultDialogPriority;
            // The default is passed as the fallback, so it stays when the config has no
            // dialog_priority key.
            GameEvent.TryGetInt("dialog_priority", out priority, priority);
            return priority;
        } 
    }
    
    public int EventIconPriority {
        get {
            int priority =RegionManager.GetFlowPriority(MapFlowPriorityType.EventIconUpdate);
            // Same scheme as DialogPriority: icon_priority from the config, else the region's
            // icon-update priority.
            GameEvent.TryGetInt("icon_priority", out priority, priority);
            return priority;
        }
    }
    
    public override void Cleanup() {
        SharedCore.Messenger.RemoveListener(SceduleDialogsForAppLaunchRequest, this.ScheduleDialogsForAppLaunch);
        SharedCore.Messenger.RemoveListener(SceduleDialogsForMapProgressionRequest, this.SceduleDialogsForMapProgression);
        SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, this.SetLastLevelForProgression);
    }

    /// <summary>
    /// Default routine that subclasses replace with their own announcement flow.
    /// </summary>
    protected virtual IEnumerator ShowAnnouncement() { 
        yield return this.ShowEventDialogWhileActive(this); 
    }

    // Scedule Dialogs For AppLaunch
    protected virtual void ScheduleDialogsForAppLaunch() {
        // The app-launch path queues at most one announcement per request.
        if (this.HasPendingAppLaunchAnnouncements()) {
            this.CreateAndAddAnnouncementOperation();
        }
    }
    
    // Scedule Dialogs For MapProgression
    // override bool ShowMapProgressionAnnouncement to decide wether to show the announcement on level change
    protected virtual void SceduleDialogsForMapProgression() {
        if (this.HasPendingMapProgressionAnnouncements()) {
            this.CreateAndAddAnnouncementOperation();
        }
    }
    
    // Has Pending Announcements
    public virtual bool HasPendingMapProgressionAnnouncements() { 
        return ShowMapProgressionAnnouncement; 
    }
    
    public virtual bool HasPendingAppLaunchAnnouncements() { 

        // The checks short-circuit, so the unlock, completion and threshold checks run only while
        // the event is active.
        return this.IsActive  
               && MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(this) 
               && !this.IsEventCompleted() 
               && this.IsNewThresholdReached() ;
    }
    
    // Private Methods
    private void CreateAndAddAnnouncementOperation() {
        // The name labels the flow operation and prefixes its task name.
        string name = "ShowEventAnnouncement for Event: " + GetEventType();
        var announcementOperation = 
            this.CreateDialogDisplayOperation(this.ShowAnnouncement(), this.DialogPriority, name);
        // The lock shares the dialog's priority.
        var lockInputOperation = 
            this.InputLockTimeOperation(this.DialogPriority, this.InputLockTime()); 
        
        // Add Input Lock time on top of annoucnement
        SharedCore.Messenger.Broadcast<FlowOperationBase>(AddOperation_FlowOperationBase, announcementOperation);
        SharedCore.Messenger.Broadcast<FlowOperationBase>(AddOperation_FlowOperationBase, lockInputOperation);
    }

    private void SetLastLevelForProgression() {
        // Read from ApiManager each time a level starts.
        this._lastLevelForProgression = MonoSingleton<ApiManager>.Instance.CurrentLevel;
    }

    protected virtual bool CheckShowOnUnlock() {
        // True only when the recorded level is exactly one below UnlockLevel; e.g. recorded 9 and
        // UnlockLevel 10 give true, recorded 8 gives false.
        var showOnUnlock = this._lastLevelForProgression + 1 == this.UnlockLevel;
        Debug.Log("[LUC] (_lastLevelForProgression + 1) " +  (this._lastLevelForProgression + 1) + " UnlockLevel " + this.UnlockLevel + " showOnUnlock " + showOnUnlock);
        return showOnUnlock;
    }

    protected virtual float InputLockTime() { return _inputLockTime; }
    protected virtual FlowOperationBase InputLockTimeOperation(int priority, float time) {
        // Lock lasting the given seconds at the given priority.
        return new OperationInputLockForSeconds(priority, time);
    }

    protected virtual FlowOperationBase CreateDialogDisplayOperation(IEnumerator routine, int priority, string name) {
        // The routine runs as a coroutine on CharmKing; it is wrapped in a task, then a flow
        // operation at the given priority, then a map UI input-lock adapter, and the outermost
        // wrapper is returned.
        var coroutineTask = new CoroutineTaskAdapter(CharmKing.Instance, routine);

        var task = new SharedCore.Task($"{name}.Enter", coroutineTask, true, true);
        TaskFlowOperation taskFlowOperation = new TaskFlowOperation(task, name, priority);
        taskFlowOperation.OnFinished += () => {
            Debug.Log("CreateDialogDisplayOperation finished");
        };

        var uiLockImp = new OperationMapUIInputLockAdapter(taskFlowOperation);

        return uiLockImp;
    }

    /// <summary>
    /// Finishes only after the announcement manager's routine for the event ends on UIAssistant and
    /// no tween or animation is still running.
    /// </summary>
    public virtual IEnumerator ShowEventDialogWhileActive(LimitedTimeEventAssistant.EventBase currentEvent) {
        //Wait for current announcement to stop Push level up announcements
        yield return UIAssistant.Instance.StartCoroutine(EventAnnouncementsManager.ShowEventAnnouncementWhileActive(currentEvent));
        
        // Wait for animations
        yield return UIAssistant.WaitWhileAnyTweenOrAnimations();
    }
}
