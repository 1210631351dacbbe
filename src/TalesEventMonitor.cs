/// <summary>
/// Tales event monitor.
/// </summary>
public class TalesEventMonitor : CharmKingEventMonitor<TalesEventMonitor.TalesEventArgs> {
    /// <summary>
    /// Returned by GetEventId. It differs from the other monitors' ids shown.
    /// </summary>
    public const int EventId = 115;
    public TalesEventMonitor() {
    }

    /// <summary>
    /// Gets the event id.
    /// </summary>
    /// <value>The event id.</value>
    public override int GetEventId {
        get {
            return TalesEventMonitor.EventId;
        }
    }

    protected override void Setup(params object[] pars) {
        this.EventName = "tales";
        base.Setup(pars);

        // Common level data is added before the action type and scroll change are set.
        AddCommonLevelData();

        ActionType = CharmKingEventMonitor.EventActionType.Start;
        // Spending is recorded as a negative change. For example, a cost of 3 gives -3, and a cost
        // of 0 gives 0.
        ScrollChange = -EventArgs.ScrollCost;

        _analyticsAssistant.DispatchMonitor(this);
    }

    /// <summary>
    /// Tales event arguments.
    /// </summary>
    public class TalesEventArgs : AnalyticsEventArgs {
        /// <summary>
        /// Create sets all of these fields, but Setup reads only ScrollCost.
        /// </summary>
        public int ScrollCost;
        public int TaleId;
        public int GroupId;
        public int TaskId;
        public string TaleName;
        public string ChapterName;
        public int ChapterId;

        private TalesEventArgs() { }

        private float? _chapterLoadtime;

        /// <summary>
        /// A negative load time is stored as null. Zero and positive values are kept: -1 becomes
        /// null and 2.5 stays 2.5.
        /// </summary>
        public float? ChapterLoadTime {
            get {
                return _chapterLoadtime;
            }
            set {
                if ( value.HasValue && value.Value < 0 ) {
                    _chapterLoadtime = null;
                }
                else {
                    _chapterLoadtime = value;
                }
            }
        }

        /// <summary>
        /// Creates the specified scrollCost, taleId, groupId, taskId, taleName, loadTime, chapterId and chapterName.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="scrollCost">Scroll cost.</param>
        /// <param name="taleId">Tale identifier.</param>
        /// <param name="groupId">Group identifier.</param>
        /// <param name="taskId">Task identifier.</param>
        /// <param name="taleName">Tale name.</param>
        /// <param name="loadTime">Load time.</param>
        /// <param name="chapterId">Chapter identifier.</param>
        /// <param name="chapterName">Chapter name.</param>
        public static TalesEventArgs Create(int scrollCost, int taleId, int groupId, int taskId, string taleName, float loadTime, int chapterId, string chapterName) {
            // loadTime goes through the ChapterLoadTime setter, so negative values arrive as null.
            return new TalesEventArgs() {
                ScrollCost = scrollCost,
                TaleId = taleId,
                GroupId = groupId,
                TaskId = taskId,
                TaleName = taleName,
                ChapterLoadTime = loadTime,
                ChapterId = chapterId,
                ChapterName = chapterName
            };
        }
    }
}
