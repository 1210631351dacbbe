using System.Collections.Generic;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Error log lines that a test expects, so that the runner, which fails a test on a logged
    /// error, lets them pass.
    /// </summary>
    public static class PermittedErrors
    {
        private static readonly List<string> errors = new List<string>();

        public static void AddPermittedError(string error)
        {
            errors.Add(error);
        }

        public static void Clear()
        {
            errors.Clear();
        }

        public static bool IsPermitted(string error)
        {
            return errors.Contains(error);
        }
    }
}
