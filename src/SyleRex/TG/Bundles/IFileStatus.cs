/*
 * Download progress of one file: its path, byte counts and status.
 */
using SyleRex.TG.Bundles.Downloader;

namespace SyleRex.TG.Bundles
{
	public interface IFileStatus
	{
		string GetRelativePath();

		long GetTotalBytes();

		long GetReadyBytes();

		DownloadStatus GetDownloadStatus();
	}
}
