/*
 * Error codes with explicit numbers; OK is zero, so a default-initialized value equals OK.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace SyleRex.TG.Core.Model
{
    public enum ExceptionCode
    {
        OK = 0,
        INTERNAL_FAILURE = 1,
        INVALID_TOKEN = 2,
        PERMISSION_DENIED = 3,
        MALFORMED_REQUEST = 4,
        NOT_FOUND = 5,
        INVALID_PATH = 6,
        INVALID_VERSION = 7,
    }
}
