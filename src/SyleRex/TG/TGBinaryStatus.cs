using JetBrains.Annotations;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using Downloader = SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG {
/// <summary>
/// Every property reads through to IFileStatus on each access, so repeated reads show current
/// download progress rather than a snapshot.
/// </summary>
[PublicAPI]
public class TGBinaryStatus
{
	IFileStatus fileInfo;
	public TGBinaryStatus(IFileStatus fileInfo)
	{
		this.fileInfo= fileInfo;
	}
	public string LocationOnDisk
	{
		get { return fileInfo.GetRelativePath(); }
	}
	public long TotalBytes
	{
		get {  return fileInfo.GetTotalBytes(); }
	}
	public long ReadyBytes
	{
		get { return fileInfo.GetReadyBytes(); }
	}
	public Downloader.DownloadStatus Status
	{
		get { return fileInfo.GetDownloadStatus(); }
	}
}

	/// <summary>
	/// Information for files removed from Team Game cache.
	/// </summary>
[PublicAPI]
public class TGRemovedFileInfo
{
	/// <summary>
	/// The location of a file, as you requested with TGConfigNode functions or Flow variables.
	/// </summary>
	public readonly string Location;

	/// <summary>
	/// Path in Device filesystem where this file was located.
	/// </summary>
	public readonly string LocalPath;

	/// <summary>
	/// Location is the key the caller asked for. LocalPath is where that file sat on the device.
	/// </summary>
	public TGRemovedFileInfo(string location, string localPath)
	{
		Location = location;
		LocalPath = localPath;
	}
}
}
