/*
 * HTTP verbs numbered 0 to 4 by declaration order, with UNKNOWN pinned at 5.
 */
namespace SyleRex.TG.Core.Net
{
    public enum HTTPMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH,
        UNKNOWN = 5,
    }

}
