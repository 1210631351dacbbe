/*
 * Maps between UserRole values and their exact member names, and throws on any name that is not
 * listed.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    public static class UserRoleHelpers
    {
        public static UserRole From(string value)
        {
            switch (value)
            {
                case "None": return UserRole.None;
                case "Member": return UserRole.Member;
                case "Admin": return UserRole.Admin;
                case "SuperAdmin": return UserRole.SuperAdmin;
                // Case differences, unknown names and null all throw here; None is returned only
                // for the exact text "None".
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this UserRole e)
        {
            return Enum.GetName(typeof(UserRole), e);
        }
    }
}
