using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Analytics;

public class UnityAnalyticsProcessor : AnalyticsEventProcessor
{
    private AllowanceDeterminant _fieldAllowanceDeterminant;
    private HashSet<string> _fieldNames = new HashSet<string>();

    private const string _eventUniqueIdKey = "UniqueId";
    private const int _unityFieldCountLimit = 10;

    public UnityAnalyticsProcessor(AllowanceDeterminant eventDeterminant = AllowanceDeterminant.All, ICollection<int> eventIdCollection = null, 
        AllowanceDeterminant fieldDeterminant = AllowanceDeterminant.All, ICollection<string> fieldIdCollection = null) : 
        base(eventDeterminant, eventIdCollection)
    {
        this._fieldAllowanceDeterminant = fieldDeterminant;

        if (fieldIdCollection != null)
        {
            foreach (string fieldName in fieldIdCollection)
            {
                this._fieldNames.Add(fieldName);
            }
        }
    }

    /// <summary>
    /// This works like the event filter but on key names. With All, the name set is ignored.
    /// </summary>
    private bool AllowFieldToDispatch(string key)
    {
        switch (this._fieldAllowanceDeterminant)
        {
            case AllowanceDeterminant.Blacklist:
                return !this._fieldNames.Contains(key);

            case AllowanceDeterminant.Whitelist:
                return this._fieldNames.Contains(key);

            default:
                return true;
        }
    }

    /// <summary>
    /// Each chunk is one CustomEvent named by the event id, carrying UniqueId plus up to nine
    /// fields, so ten keys in all. For example, 20 allowed fields give three events of 9, 9 and 2
    /// fields that share one UniqueId.
    /// </summary>
    protected override void DispatchData(EventMonitor monitor)
    {
        // send a unique id so you can correlate data inside the unity analytics editor so you can have multiple events with the same id
        // if you want to send data in this events that is larger than 10 fields you can send multiple events up to 10 then append the extra to another event with the same unique id
        string uniqueId = Guid.NewGuid().ToString();

        // Allowed fields queue in type order: int, float, string, date. Null dates become the text
        // null, and other nulls stay null.
        Queue<KeyValuePair<string, object>> dataPairs = new Queue<KeyValuePair<string, object>>(16);

        foreach (KeyValuePair<string, int?> key in monitor.IntegerData.Where(key => this.AllowFieldToDispatch(key.Key)))
            dataPairs.Enqueue(new KeyValuePair<string, object>(key.Key, key.Value));
        foreach (KeyValuePair<string, float?> key in monitor.FloatData.Where(key => this.AllowFieldToDispatch(key.Key)))
            dataPairs.Enqueue(new KeyValuePair<string, object>(key.Key, key.Value));
        foreach (KeyValuePair<string, string> key in monitor.StringData.Where(key => this.AllowFieldToDispatch(key.Key)))
            dataPairs.Enqueue(new KeyValuePair<string, object>(key.Key, key.Value));
        foreach (KeyValuePair<string, DateTime?> key in monitor.DateTimeData.Where(key => this.AllowFieldToDispatch(key.Key)))
            dataPairs.Enqueue(new KeyValuePair<string, object>(key.Key, key.Value.HasValue ? key.Value.ToString() : "null"));

        // empty dictionary that each queued item gets added to
        Dictionary<string, object> customEventData = new Dictionary<string, object>(16);

        // If no fields are allowed, no event is sent at all.
        while (dataPairs.Any())
        {
            // adds a unique key so if you need to bundle together unity analytics events then you can do it with this
            customEventData.Add(_eventUniqueIdKey, uniqueId);

            // unity limit
            for (int i = 0; i < _unityFieldCountLimit - 1; i++)  
            {
                // pops the item off the queue & adds it to the event data
                if (dataPairs.Any())
                {
                    KeyValuePair<string, object> datum = dataPairs.Dequeue();
                    // Add throws if a key repeats within one chunk, and that includes a field
                    // named UniqueId.
                    customEventData.Add(datum.Key, datum.Value);
                }
            }

            // if get a different analyticsresult that means it was not successful 
            AnalyticsResult result = Analytics.CustomEvent(monitor.GetEventId.ToString(), customEventData);
            // A failed chunk is only logged, and the remaining chunks are still sent.
            if (result != AnalyticsResult.Ok)
            {
                Log.Error(string.Format("Failed to send Unity analytics data: {0}", result.ToString()));
            }

            // remove the existing values in analytics dictionary
            customEventData.Clear();
        }
    }
}
