/*
 * Maps SortBy to and from the names of its five members.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Files
{
    public static class SortByHelpers
    {
        public static SortBy From(string value)
        {
            // Only an exact match works; "name", null or any unlisted text throws
            // ArgumentOutOfRangeException.
            switch (value)
            {
                case "UpdatedAt": return SortBy.UpdatedAt;
                case "Name": return SortBy.Name;
                case "Id": return SortBy.Id;
                case "CreatedAt": return SortBy.CreatedAt;
                case "Author": return SortBy.Author;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this SortBy e)
        {
            // Enum.GetName yields null when the value has no named member.
            return Enum.GetName(typeof(SortBy), e);
        }
    }
}
