/*
 * Defines the Delivery value type with its optional numeric settings, a schedule and a unit, and
 * attaches a Json.NET converter to it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT;
using Net.Sylerex.Services.Bookkeeper;

namespace Net.Sylerex.Services.Bookkeeper
{
[JsonConverter(typeof(Delivery_JsonNetConverter))]
public class Delivery
{
    /// <summary>
    /// The offset, multiplier and limit arguments are nullable, so callers can leave any of them
    /// unset.
    /// </summary>
    public Delivery(bool cumulate, ushort? offset, ushort? multiplier, DeliverySchedule schedule, ItemUnit unit, ushort? limit)
    {
        Cumulate = cumulate;
        Offset = offset;
        Multiplier = multiplier;
        Schedule = schedule;
        Unit = unit;
        Limit = limit;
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

    /// <summary>
    /// Leaves Cumulate false and every other property null.
    /// </summary>
    public Delivery() {}
    
    public bool Cumulate { get; set; }
    public ushort? Offset { get; set; }
    public ushort? Multiplier { get; set; }
    public DeliverySchedule Schedule { get; set; }
    public ItemUnit Unit { get; set; }
    public ushort? Limit { get; set; }
    
    /// <summary>
    /// The package lacks the ".CouponsService" suffix used by the nested input types, because
    /// Delivery is a top-level type in the namespace.
    /// </summary>
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
    public static readonly string RTTI_CLASSNAME = "Delivery";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.Delivery";
}

}
