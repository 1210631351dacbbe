/*
 * Holds a static file-removed event and the hash algorithm for local files, which can only be
 * replaced before TGApi reports initialization. RaiseRemovingFile is private and marked as used
 * implicitly; it forwards removal info to subscribers.
 */
using System;
using JetBrains.Annotations;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Hash;
using SyleRex.TG.Tools;

namespace SyleRex.TG
{
	[PublicAPI]
	public static class TGFiles
	{
		public static event Action<TGRemovedFileInfo> OnFileRemoved;

		private static TGBaseHashAlgorithm customHashAlgorithm;

		public static TGBaseHashAlgorithm CustomLocalFilesHashAlgorithm
		{
			get => customHashAlgorithm;
			set
			{
				// After initialization the assignment is logged and ignored, and the earlier
				// algorithm stays.
				if (TGApi.IsInit)
				{
					TGDebug.AppFlow.LogError("Can't set custom hash algorithm after initialization.");
					return;
				}

				customHashAlgorithm = value;
			}
		}

		[UsedImplicitly]
		private static void RaiseRemovingFile(TGRemovedFileInfo info)
		{
			if (OnFileRemoved != null)
			{
				OnFileRemoved.Call(info);
			}
		}
	}
}
