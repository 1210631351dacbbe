/*
 * Selectable hash algorithms, with None first as the zero value.
 */
namespace SyleRex.TG.Mediator.Hash
{
    public enum AvaliableHashAlgorithm
    {
        None,
        SHA256,
        MD5,
        CRC,
        HMAC,
        Custom
    }
}
