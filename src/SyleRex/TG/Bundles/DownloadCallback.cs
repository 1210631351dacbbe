/*
 * Holds a pair of handlers: one receives the downloaded bytes on success, the other the exception
 * on failure.
 */
using System;

namespace SyleRex.TG.Bundles
{
    public struct DownloadCallback
    {
        public readonly Action<byte[]> OnSuccess;
        public readonly Action<Exception> OnFail;

        public DownloadCallback(Action<byte[]> onSuccess, Action<Exception> onFail)
        {
            OnSuccess = onSuccess;
            OnFail = onFail;
        }
    }
}
