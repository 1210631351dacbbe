/*
 * Describes a ladder's reset state: the Reset setting in Type, plus an optional int Current and an
 * optional DateTime NextAt. The JsonConverter attribute ties its JSON mapping to
 * LadderResetPeriod_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Clerk
{
[JsonConverter(typeof(LadderResetPeriod_JsonNetConverter))]
public class LadderResetPeriod
{
    // IDL FQN of this struct that is independent on the implementation classname/packagename
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.clerk";
    public static readonly string RTTI_CLASSNAME = "LadderResetPeriod";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.LadderResetPeriod";

    public LadderResetPeriod()
    {
    }

    /// <summary>
    /// Current and NextAt accept null, meaning no value. Type is stored by reference, without a
    /// null check.
    /// </summary>
    public LadderResetPeriod(
        Reset type,
        System.Nullable<int> current,
        System.Nullable<DateTime> nextAt)
    {
        this.Type = type;
        this.Current = current;
        this.NextAt = nextAt;
    }
    public string GetPackageName()
    {
        return RTTI_PACKAGE;
    }

    public string GetClassName()
    {
        return RTTI_CLASSNAME;
    }

    public string GetFullClassName()
    {
        return RTTI_FULLCLASSNAME;
    }

    public Reset Type { get; set; }

    public System.Nullable<int> Current { get; set; }

    public System.Nullable<DateTime> NextAt { get; set; }
}
}
