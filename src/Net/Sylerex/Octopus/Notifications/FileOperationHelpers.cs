/*
 * Converts FileOperation values to and from their exact, case-sensitive names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Notifications
{
    public static class FileOperationHelpers
    {
        public static FileOperation From(string value)
        {
            switch (value)
            {
                case "Created": return FileOperation.Created;
                case "Updated": return FileOperation.Updated;
                case "Deleted": return FileOperation.Deleted;
                case "RevisionCreated": return FileOperation.RevisionCreated;
                case "RevisionUpdated": return FileOperation.RevisionUpdated;
                case "DeletedRevision": return FileOperation.DeletedRevision;
                // "DeletedRevision" has a different word order from "RevisionCreated" and
                // "RevisionUpdated". Text must match exactly, or ArgumentOutOfRangeException is
                // thrown.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this FileOperation e)
        {
            // For an undefined numeric value, Enum.GetName returns null.
            return Enum.GetName(typeof(FileOperation), e);
        }
    }
}
