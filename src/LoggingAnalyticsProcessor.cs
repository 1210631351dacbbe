/*
 * Writes an event as text through Log.Message: a header with the id and name, then one "key :
 * value" line per datum, with integers first, then floats, strings and dates. DataAssistant adds
 * this processor only in debug builds.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class LoggingAnalyticsProcessor : AnalyticsEventProcessor
{
    /// <summary>
    /// A new builder is assigned on every call, so no text carries over from one event to the next.
    /// </summary>
    private StringBuilder _builder;
    public LoggingAnalyticsProcessor(AllowanceDeterminant eventDeterminant = AllowanceDeterminant.All, ICollection<int> eventIdCollection = null) : 
        base(eventDeterminant, eventIdCollection) 
    {}

    // appends data to our stringbuilder
    protected override void DispatchData(EventMonitor monitor)
    {
        // 256 is only the starting capacity; the builder grows as needed for longer events.
        _builder = new StringBuilder("Logging analytics event ID: ", 256);
        _builder.Append(monitor.GetEventId);
        _builder.Append(" with name: ");
        _builder.Append(monitor.EventName);
        _builder.Append(Environment.NewLine);


        for (int i = 0; i < monitor.IntegerData.Count; i++)
        {
            KeyValuePair<string, int?> datum = monitor.IntegerData[i];
            _builder.Append(datum.Key);
            _builder.Append(" : ");
            // A null nullable int turns into an empty string here, not the word NULL.
            _builder.Append(datum.Value.ToString());
            _builder.Append(Environment.NewLine);
        }

        for (int i = 0; i < monitor.FloatData.Count; i++)
        {
            KeyValuePair<string, float?> datum = monitor.FloatData[i];
            _builder.Append(datum.Key);
            _builder.Append(" : ");
            // Floats use the default culture-dependent ToString.
            _builder.Append(datum.Value.ToString());
            _builder.Append(Environment.NewLine);
        }

        for (int i = 0; i < monitor.StringData.Count; i++)
        {
            KeyValuePair<string, string> datum = monitor.StringData[i];
            _builder.Append(datum.Key);
            _builder.Append(" : ");
            // Null strings are written as NULL so the line is not left blank.
            _builder.Append(datum.Value != null ? datum.Value.ToString() : "NULL");
            _builder.Append(Environment.NewLine);
        }

        for (int i = 0; i < monitor.DateTimeData.Count; i++)
        {
            KeyValuePair<string, DateTime?> datum = monitor.DateTimeData[i];
            _builder.Append(datum.Key);
            _builder.Append(" : ");
            // Dates without a value are also written as NULL.
            _builder.Append(datum.Value.HasValue ? datum.Value.ToString() : "NULL");
            _builder.Append(Environment.NewLine);
        }

        // The whole event goes out as a single multi-line message.
        Log.Message(_builder.ToString());
    }
}
