/*
 * Player profile that can merge a server-side save and report the outcome as a bool.
 */
namespace SyleRex.TG
{
    public interface IPlayerProfile
    {
        bool Merge(IPlayerProfile serverSave);
    }
}
