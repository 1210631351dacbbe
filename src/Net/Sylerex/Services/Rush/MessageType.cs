/*
 * Enumerates the two message payload kinds and converts them to and from their exact member names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Rush
{
    public enum MessageType
    {
        Text,
        Bytes,
    }

    public static class MessageTypeHelpers
    {
        public static MessageType From(string value)
        {
            switch (value)
            {
                case "Text": return MessageType.Text;
                case "Bytes": return MessageType.Bytes;
                // Matching is case-sensitive; any other string, including null, throws
                // ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this MessageType e)
        {
            return Enum.GetName(typeof(MessageType), e);
        }
    }
}
