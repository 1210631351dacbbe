/*
 * Loads a file's bytes by path and hands them to a callback, with a Try variant that takes a
 * default.
 */
using System;


namespace SyleRex.TG.Bundles
{
    public interface IFileSystemLoader
    {
        void Load(string path, Action<byte[]> callback);
        bool TryLoad(string path, Action<byte[]> callback, byte[] defval = null);
    }
}
