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

        /// <summary>
        /// The numeric form (trait number, column group) of the tables written in TGAnalytics.cs; the
        /// static constructor in TGAnalytics.TraitTables.cs replaces each of those tables with named pairs.
        /// </summary>
        public AnalyticsEventTraitData(int trait, int columnGroup) : this(columnGroup.ToString(), trait.ToString()) { }
    }
}
