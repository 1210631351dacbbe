/*
 * Model with text fields for a server failure's class, message, stack trace and type.
 */
namespace SyleRex.TG.Core.Model
{
    public class ServerFail : ModelBase
    {
        public string Class;

        public string Message;

        public string Stacktrace;

        public string FailureType;
    }
}
