/*
 * Result of loading persisted data; FileNotExists is the zero value.
 */
namespace SyleRex.TG.Core.Persistence
{
    public enum LoadingResultEnum
    {
        FileNotExists,
        ParsingFailed,
        Success
    }

}
