/*
 * Byte-sized node info kinds: generic or a wait node.
 */
using SyleRex.TG.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;


namespace SyleRex.TG.Mediator.Flow
{
    public enum NodeInfoType : byte
    {
        Generic,
        WaitNode
    }
}
