/*
 * Holds a user's buckets: one Primary bucket plus two lists named Detached and Additional,
 * serialized through UserInventory_JsonNetConverter as set by the JsonConverter attribute.
 */
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [ JsonConverter(typeof(UserInventory_JsonNetConverter)) ]
    public class UserInventory
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "UserInventory";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.UserInventory";

        /// <summary>
        /// Only the two lists are created, so the converter writes them as []; Primary stays null
        /// and is passed to the serializer as null.
        /// </summary>
        public UserInventory ()
        {
            Detached = new List<Bucket>();
            Additional = new List<Bucket>();
        }

        /// <summary>
        /// Arguments are stored as given, in the order detached, additional, primary, which is the
        /// order ReadJson supplies them.
        /// </summary>
        public UserInventory (List<Bucket> detached, List<Bucket> additional, Bucket primary)
        {
            Detached = detached;
            Additional = additional;
            Primary = primary;
        }

        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        public List<Bucket> Detached { get; set; }
        public List<Bucket> Additional { get; set; }
        public Bucket Primary { get; set; }
    }
}
