/*
 * ScriptableObject that gathers the named values of one analytics event into four typed lists,
 * which the processors read. Initialize must run first: it creates the lists and calls Setup,
 * where derived classes add their values. DeInitialize runs BreakDown and destroys the object.
 * OnDestroy handles destruction that happens any other way.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public abstract class EventMonitor : ScriptableObject
{
    public string EventName = string.Empty;

    /// <summary>
    /// These lists are null until Initialize runs. Nothing stops a key from appearing more than
    /// once, in one list or across lists.
    /// </summary>
    public List<KeyValuePair<string, int?>> IntegerData;
    public List<KeyValuePair<string, float?>> FloatData;
    public List<KeyValuePair<string, string>> StringData;
    public List<KeyValuePair<string, DateTime?>> DateTimeData;

    /// <summary>
    /// Processors filter on this id, and Unity Analytics uses it as the event name.
    /// </summary>
    public abstract int GetEventId { get; }

    protected AnalyticsAssistant _analyticsAssistant;
    /// <summary>
    /// Set by DeInitialize so that OnDestroy skips its cleanup.
    /// </summary>
    private bool _deinitialized;

    protected EventMonitor()
    {}

    public void Initialize(AnalyticsAssistant analyticsAssistant, params object[] pars)
    {
        this._analyticsAssistant = analyticsAssistant;

        this.IntegerData = new List<KeyValuePair<string, int?>>();
        this.FloatData = new List<KeyValuePair<string, float?>>();
        this.StringData = new List<KeyValuePair<string, string>>();
        this.DateTimeData = new List<KeyValuePair<string, DateTime?>>();

        // Setup runs after the lists are created, so its Add calls have somewhere to go.
        this.Setup(pars);
    }

    protected bool ContainsKey(string key)
    {
        // Searches all four lists, so a key counts as present whatever type it was stored under.
        return this.IntegerData.Any(datum => datum.Key == key) ||
            this.FloatData.Any(datum => datum.Key == key) ||
            this.StringData.Any(datum => datum.Key == key) ||
            this.DateTimeData.Any(datum => datum.Key == key);
    }

    protected void Add(string key, bool value)
    {
        // Bools are stored as integers, true as 1 and false as 0.
        IntegerData.Add(new KeyValuePair<string, int?>(key, value ? 1 : 0));
    }

    protected void Add(string key, int value)
    {
        IntegerData.Add(new KeyValuePair<string, int?>(key, value));
    }

    protected void Add(string key, string value)
    {
        StringData.Add(new KeyValuePair<string, string>(key, value));
    }

    protected void Add(string key, float value)
    {
        FloatData.Add(new KeyValuePair<string, float?>(key, value));
    }

    /// <summary>
    /// Files the value by its type: whole numbers and bools as integers, other numbers as floats,
    /// dates as dates, anything else (and null) as text.
    /// </summary>
    protected void Add(string key, object value = null)
    {
        // Examples: Add("n", (short)5) stores 5 in IntegerData, Add("r", 2.5) stores 2.5f in
        // FloatData, and Add("s", null) stores a null string.
        if (value is bool || value is int || value is long || value is short || value is byte)
            IntegerData.Add(new KeyValuePair<string, int?>(key, value is bool ? ((bool)value ? 1 : 0) : (int)Convert.ToInt64(value)));
        else if (value is float || value is double || value is decimal)
            FloatData.Add(new KeyValuePair<string, float?>(key, Convert.ToSingle(value)));
        else if (value is DateTime)
            DateTimeData.Add(new KeyValuePair<string, DateTime?>(key, (DateTime)value));
        else
            StringData.Add(new KeyValuePair<string, string>(key, value == null ? null : value.ToString()));
    }

    protected void Add(string key, DateTime value)
    {
        DateTimeData.Add(new KeyValuePair<string, DateTime?>(key, value));
    }

    protected virtual void Setup(params object[] pars)
    {
        // Derived classes must override Setup and must not call this base version.
        throw new NotImplementedException("Setup method must be implemented in child classes of EventMonitor.");
    }

    public void DeInitialize()
    {
        // The flag is set before Destroy so that OnDestroy does not run cleanup a second time.
        this._deinitialized = true;
        this.BreakDown();
        Destroy(this);
    }

    protected virtual void BreakDown()
    {}

    public virtual void DoFinalDataOperations()
    {}

    private void OnDestroy()
    {
        if (!this._deinitialized)
        {
            // A Unity object's bool test is false once it is destroyed. A live assistant removes
            // the monitor from its list and deinitializes it; otherwise only BreakDown runs.
            if (this && this._analyticsAssistant)
                this._analyticsAssistant.DestroyMonitor(this);
            else
                this.BreakDown();
        }
    }
}
