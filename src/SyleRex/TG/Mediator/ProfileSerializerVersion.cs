/*
 * Identifies two profile serializer versions by the fixed values one and two.
 */
namespace SyleRex.TG.Mediator
{
    public enum ProfileSerializerVersion
    {
        Legacy = 0x01,
        Advanced = 0x02 
    }
}
