/*
 * Native queries for screen DPI, processor frequency and available space.
 */
namespace SyleRex.TG.Mediator.Native
{
    public interface IPlatform
    {
        float GetDPI();

        int GetProcessorFrequency();

        float GetAvailableSpace();
    }
}
