// Stand-in for PlistCS (Plist reader/writer), handing the parsing and writing on to plist-cil.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Claunia.PropertyList;

namespace PlistCS
{
    public static class Plist
    {
        public static object readPlist(string path) { return ToPlain(PropertyListParser.Parse(path)); }

        public static object readPlist(byte[] data) { return ToPlain(PropertyListParser.Parse(data)); }

        public static string writeXml(object value) { return NSObject.Wrap(ToNative(value)).ToXmlPropertyList(); }

        public static void writeXml(object value, string path) { File.WriteAllText(path, writeXml(value)); }

        static object ToPlain(NSObject node)
        {
            switch (node)
            {
                case null: return null;
                case NSDictionary dict: return dict.ToDictionary(entry => entry.Key, entry => ToPlain(entry.Value));
                case NSArray array: return array.Select(ToPlain).ToList();
                case NSSet set: return set.AllObjects().Select(ToPlain).ToList();
                case NSNumber number:
                    if (number.isBoolean()) return number.ToBool();
                    if (number.isReal()) return number.ToDouble();
                    long whole = number.ToLong();
                    return whole >= int.MinValue && whole <= int.MaxValue ? (object)(int)whole : whole;
                case NSString text: return text.Content;
                case NSData data: return data.Bytes;
                case NSDate date: return date.Date;
                default: return node.ToObject();
            }
        }

        static object ToNative(object value)
        {
            switch (value)
            {
                case IDictionary<string, object> dict:
                    var result = new NSDictionary();
                    foreach (var entry in dict) result.Add(entry.Key, NSObject.Wrap(ToNative(entry.Value)));
                    return result;
                case IList<object> list: return new NSArray(list.Select(item => NSObject.Wrap(ToNative(item))).ToArray());
                default: return value;
            }
        }
    }
}
