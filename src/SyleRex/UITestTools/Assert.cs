using System;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// Thrown by a failed check; the test runner ends the test as failed with its message.
    /// </summary>
    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The checks the helpers make, in the NUnit style the suites were written in.
    /// </summary>
    public static class Assert
    {
        public static void Fail(string message)
        {
            throw new AssertionException(message);
        }

        public static void AreEqual(object expected, object actual, string message)
        {
            if (!Equals(expected, actual))
            {
                Fail(message + "\n  Expected: " + expected + "\n  But was:  " + actual);
            }
        }

        public static void GreaterOrEqual(float arg1, float arg2, string message)
        {
            if (!(arg1 >= arg2))
            {
                Fail(message + "\n  Expected: greater than or equal to " + arg2 + "\n  But was:  " + arg1);
            }
        }
    }
}
