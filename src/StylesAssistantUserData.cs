/*
 * Passes the collected style ids and current style id through to the inherited _userData; the
 * setter writes directly into it.
 */
using System.Collections.Generic;

public class StylesAssistantUserData : UserDataFilter
{
    public List<string> StylesCollectedIds
    {
        get
        {
            return _userData.StylesCollectedIds;
        }
    }

    public string CurrentStyleId
    {
        get
        {
            return _userData.CurrentStyleId;
        }
        set
        {
            _userData.CurrentStyleId = value;
        }
    }
}
