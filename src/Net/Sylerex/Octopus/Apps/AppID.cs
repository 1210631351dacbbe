/*
 * Identifies an app by a company number and an id number, and writes them as one string of the
 * form "AppID#<company>:<id>". ToString builds that string and From parses it, so with Company 12
 * and Id 345 the text is "AppID#12:345". The Json.NET converter uses both methods, so in JSON an
 * AppID is a plain string value, not an object.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
	[JsonConverter(typeof(Net.Sylerex.Octopus.Apps.AppID_JsonNetConverter))]
 public class AppID {
  public AppID() {}
  public AppID(long company, long id) {
   this.Company = company;
   this.Id = id;
  }
  public override string ToString() {
   // The parts are joined with ':', the same character that From splits on.
   List<string> builder = new List<string>();
   builder.Add(this.Company.ToString());
   builder.Add(this.Id.ToString());
   return "AppID#" + String.Join(":", builder.ToArray());
  }
  public string GetPackageName() { return RTTI_PACKAGE; }
  public string GetClassName() { return RTTI_CLASSNAME; }
  public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
  public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
  public static readonly string RTTI_CLASSNAME = "AppID";
  public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AppID";
  public long Company { get; set;}
  public long Id { get; set;}
  /// <summary>
  /// Rejects null, a missing "AppID#" prefix, and any count of parts other than two. long.Parse
  /// throws for a part that is not numeric or is out of range.
  /// </summary>
  public static AppID From(String value) {
   if (value == null) {
    throw new System.ArgumentNullException("value");
   }
   if (!value.StartsWith("AppID#", System.StringComparison.Ordinal)) {
    throw new System.ArgumentException(String.Format("Expected identifier for type AppID, got {0}", value));
   }
   // The 6 skips "AppID#". "AppID#12:345" leaves "12:345", which splits to ["12","345"];
   // "AppID#1:2:3" gives three parts and "AppID#" gives one empty part, and both are rejected.
   string[] parts = value.Substring(6, value.Length - 6).Split(idSplitter);
   if (parts.Length != 2) {
    throw new System.ArgumentException(String.Format("Expected identifier for type AppID with 2 parts, got {0} in string {1}", parts.Length, value));
   }
   return new AppID 
   {
    Company = long.Parse(parts[0]),
    Id = long.Parse(parts[1]),
   };
  
  }
  /// <summary>
  /// One static array is shared by every call to From.
  /// </summary>
  private static char[] idSplitter = new char[]{ ':' };
 }
  public class AppID_JsonNetConverter : JsonNetConverter<AppID> {
   public override void WriteJson(JsonWriter writer, AppID value, JsonSerializer serializer) {
    writer.WriteValue(value.ToString());
   }
   public override AppID ReadJson(JsonReader reader, Type objectType, AppID existingValue, bool hasExistingValue, JsonSerializer serializer) {
    // A JSON null gives a null string, and From throws ArgumentNullException. A non-string token
    // makes the cast throw.
    return AppID.From((string) reader.Value);
   }
  }
}
