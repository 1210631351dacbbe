/*
 * Typed reads of config values by path. Each Get returns the value directly, and each TryGet
 * returns a bool, puts the value in an out parameter and takes a default. Date reads take an
 * ignoreTimezone flag; GetDateTime returns a DateTime, but TryGetDateTime outputs a DateTimeOffset
 * and needs its default passed explicitly. Package and item IDs are Guids, and the flow ID is a
 * long.
 */
using System;
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG.Bundles
{
    public interface IVariableStorage
    {
        BinaryInfo GetBinaryInfo(string path);

        bool GetBool(string path);

        DateTime GetDateTime(string path, bool ignoreTimezone = false);

        double GetDouble(string path);

        int GetInt(string path);

        string GetString(string path);

        Guid GetPackageId(string path);

        Guid GetItemId(string path);

        long GetFlowId(string path);

        bool TryGetBool(string path, out bool result, bool defval = false);

        bool TryGetDateTime(string path, out DateTimeOffset result, DateTime defval, bool ignoreTimezone = false);

        bool TryGetDouble(string path, out double result, double defval = 0);

        bool TryGetInt(string path, out int result, int defval = 0);

        bool TryGetString(string path, out string result, string defval = "");

        bool TryGetPackageId(string path, out Guid result, Guid defval = default(Guid));

        bool TryGetItemId(string path, out Guid result, Guid defval = default(Guid));

        bool TryGetFlowId(string path, out long result, long defval = 0);

        bool TryGetBinaryInfo(string path, out BinaryInfo result);
    }
}
