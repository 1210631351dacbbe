/*
 * Sends an event to Fabric Answers as a custom event named by EventName. It copies the monitor's
 * four lists into one dictionary, skipping null values and turning dates into strings.
 */
using System.Collections.Generic;
using System.Linq;

public class FabricAnalyticsProcessor : AnalyticsEventProcessor
{

    // this constructor takes in collection of values & defines which ones it allows
    public FabricAnalyticsProcessor(AllowanceDeterminant eventDeterminant = AllowanceDeterminant.All, ICollection<int> eventIdCollection = null) : 
        base(eventDeterminant, eventIdCollection) 
    {}

    protected override void DispatchData(EventMonitor monitor)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Reads a copy of each list with ToArray.
        KeyValuePair<string, string>[] stringArray = monitor.StringData.ToArray();
        for (int i = 0; i < stringArray.Length; i++)
        {
            KeyValuePair<string, string> pair = stringArray[i];
            if(pair.Value != null)
            {
                // Lists are read in order: string, integer, float, date. A key repeated in a later
                // list overwrites the earlier value, so an integer "score" replaces a string
                // "score".
                data[pair.Key] = pair.Value;
            }
        }

        KeyValuePair<string, int?>[] intArray = monitor.IntegerData.ToArray();
        for(int i = 0; i < intArray.Length; i++)
        {
            KeyValuePair<string, int?> pair = intArray[i];
            if (pair.Value != null)
            {
                data[pair.Key] = pair.Value;
            }
        }

        KeyValuePair<string, float?>[] floatArray = monitor.FloatData.ToArray();
        for (int i = 0; i < floatArray.Length; i++)
        {
            KeyValuePair<string, float?> pair = floatArray[i];
            if (pair.Value != null)
            {
                data[pair.Key] = pair.Value;
            }
        }

        KeyValuePair<string, System.DateTime?>[] dateArray = monitor.DateTimeData.ToArray();
        for (int i = 0; i < dateArray.Length; i++)
        {
            KeyValuePair<string, System.DateTime?> pair = dateArray[i];
            if (pair.Value != null)
            {
                // Dates are sent as their default string form.
                data[pair.Key] = pair.Value.ToString();
            }
        }

        Fabric.Answers.Answers.LogCustom(monitor.EventName, data);

    }
}
