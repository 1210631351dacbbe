// Stand-in for Fabric Crashlytics and Answers: no crash service here, so keys and custom events go nowhere.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void SetKeyValue(string key, string value) { }
    }
}

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) { }
    }
}
