namespace SyleRex.TG.Mediator.Analytics
{
    /// <summary>
    /// Maps a trait name to the column that receives its value in an event.
    /// </summary>
    [System.Serializable]
    public struct AnalyticsEventTraitData
    {
        public string ColumnName;
        public string TraitName;

        public AnalyticsEventTraitData(string columnName, string traitName)
        {
            ColumnName = columnName;
            TraitName = traitName;
        }
    }
}
