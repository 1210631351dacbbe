/// <summary>
/// Messenger event names of the quest manager.
/// </summary>
public static class QMEvents
{
    public const string OnMaxLevelQuestUpdated = "QM.OnMaxLevelQuestUpdated";
}
