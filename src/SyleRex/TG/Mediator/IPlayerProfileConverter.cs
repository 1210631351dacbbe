/*
 * Builds a player profile from a parsed JSON object.
 */
using Newtonsoft.Json.Linq;
namespace SyleRex.TG.Mediator
{
    public interface IPlayerProfileConverter
    {
        IPlayerProfile GetProfileFromJson(JObject jObject);
    }
}
