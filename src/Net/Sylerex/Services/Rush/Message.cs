/*
 * Plain data record for a message holding an author, a timestamp, a raw byte payload, recipient
 * ids and a type, serialized through its attribute-bound Json.NET converter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace Net.Sylerex.Services.Rush {
//Data
[JsonConverter(typeof(Message_JsonNetConverter))]
public class Message {
    public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush";
    public static readonly string RTTI_CLASSNAME = "Message";
    public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.Message";

    /// <summary>
    /// The empty constructor starts Payload as an empty list but leaves Recipients null, so code
    /// that reads a default-built message must allow for that.
    /// </summary>
    public Message() {
        Payload = new List<byte>();
    }

    /// <summary>
    /// The lists are stored as the given references, not copied.
    /// </summary>
    public Message(string author, DateTime timestamp, List<byte> payload, List<Guid> recipients, MessageType messageType) {
        Author = author;
        Timestamp = timestamp;
        Payload = payload;
        Recipients = recipients;
        MessageType = messageType;
    }

    public string GetPackageName() { return RTTI_PACKAGE; }
    public string GetClassName() { return RTTI_CLASSNAME; }
    public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

    public string Author { get; set; }
    public DateTime Timestamp { get; set; }
    public System.Collections.Generic.List<byte> Payload { get; set; }
    public System.Collections.Generic.List<Guid> Recipients { get; set; }
    public MessageType MessageType { get; set; }
}
}
