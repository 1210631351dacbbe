// Stand-in for SRDebugger and SRF (Stompy Robot): the in-game debug panel, never shown here, and SRF's JSON writer.
using Newtonsoft.Json;

public class SRDebug
{
    public static readonly SRDebug Instance = new SRDebug();

    public bool IsDebugPanelVisible { get; set; }
}

namespace SRDebugger.Internal
{
    public class OptionDefinition { }
}

namespace SRF
{
    public static class Json
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
