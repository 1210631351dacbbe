/*
 * The base exception for file storage errors, which carries only a message.
 */
using System;

namespace SyleRex.TG.Bundles
{
    public class FileStorageException: Exception
    {
        public FileStorageException(string message) : base(message)
        {
        }
    }
}
