/*
 * Declares a receiver for before-run and after-run test events, plus a choice between original and
 * custom configuration.
 */
namespace SyleRex.UITestTools
{
    public interface ITestRunnerCallbackReceiver
    {
        void OnBeforeTestsRunEvent();
        void OnAfterTestsRunEvent();
    }

    public enum ApplyConfigMode
    {
        UseOriginal,
        UseCustom
    }
}
