namespace SyleRex.UITestTools
{
    /// <summary>
    /// What a Wait.WaitFor condition answers on each frame: success ends the wait, a failure
    /// keeps it going and its message is the one reported when the time runs out.
    /// </summary>
    public static class WaitResults
    {
        public abstract class WaitResult
        {
        }

        public class WaitSuccess : WaitResult
        {
        }

        public class WaitFailed : WaitResult
        {
            public readonly string Message;

            public WaitFailed(string message)
            {
                Message = message;
            }
        }
    }
}
