/*
 * Declares the file storage contracts as a callback client and a synchronous server interface.
 * They upload single or batched revisions, update or delete files and revisions, and list files
 * with tag, sort, name and feature filters. They also fetch revision content or downloads and look
 * up tags. Data interfaces describe a file's name, meta and tags and a revision's version,
 * comment, hash and size, and enums list file features and sort keys.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using System.Collections.Generic;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Files {
	
	/*
	 * 	namespace Files
	 */
	public interface IFileServiceClient<C> where C : class, IClientTransportContext {
		void Upload(FileRevisionUpload upload, Action<FileService.OutUpload> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// UploadBatch sends the whole list in one call and receives a single OutUploadBatch rather
		/// than one result per item.
		/// </summary>
		void UploadBatch(List<FileRevisionUpload> upload, Action<FileService.OutUploadBatch> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Update(File file, Action<FileService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UpdateRevision(FileRevision revision, Action<FileService.OutUpdateRevision> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(FileID id, Action<FileService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void DeleteRevision(FileRevisionID id, Action<FileService.OutDeleteRevision> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Arguments are positional: tags, sortBy, nameFilter, features and iterator come in this
		/// order, and the server twin keeps that order after ctx.
		/// </summary>
		void GetFiles(List<Tag> tags, List<SortFeature> sortBy, string nameFilter, List<FileFeature> features, Iterator iterator, Action<FileService.OutGetFiles> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// features takes FileFeature values, the same list type GetFiles accepts.
		/// </summary>
		void GetFile(FileID id, List<FileFeature> features, Action<FileService.OutGetFile> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetFileRevisionContent(FileRevisionID revision, Action<FileService.OutGetFileRevisionContent> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// preview is a plain flag that the server's Download receives unchanged in the same
		/// position.
		/// </summary>
		void Download(FileRevisionID revision, bool preview, Action<FileService.OutDownload> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// GetTags takes a hint string and an Iterator, like the other list-style calls.
		/// </summary>
		void GetTags(string hint, Iterator iterator, Action<FileService.OutGetTags> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	/// <summary>
	/// Mirrors the client: ctx first, the same arguments in the same order, and the Out value
	/// returned.
	/// </summary>
	public interface IFileServiceServer<C> {
		FileService.OutUpload Upload(C ctx, FileRevisionUpload upload);
		FileService.OutUploadBatch UploadBatch(C ctx, List<FileRevisionUpload> upload);
		FileService.OutUpdate Update(C ctx, File file);
		FileService.OutUpdateRevision UpdateRevision(C ctx, FileRevision revision);
		FileService.OutDelete Delete(C ctx, FileID id);
		FileService.OutDeleteRevision DeleteRevision(C ctx, FileRevisionID id);
		FileService.OutGetFiles GetFiles(C ctx, List<Tag> tags, List<SortFeature> sortBy, string nameFilter, List<FileFeature> features, Iterator iterator);
		FileService.OutGetFile GetFile(C ctx, FileID id, List<FileFeature> features);
		FileService.OutGetFileRevisionContent GetFileRevisionContent(C ctx, FileRevisionID revision);
		FileService.OutDownload Download(C ctx, FileRevisionID revision, bool preview);
		FileService.OutGetTags GetTags(C ctx, string hint, Iterator iterator);
	}
	

}

namespace Net.Sylerex.Octopus.Files {
	[Newtonsoft.Json.JsonConverterAttribute(typeof(FileDetails_JsonNetConverter))]
	public interface FileDetails : IRTTI {
		string Name { get; set; }
		string Meta { get; set; }
		List<Tag> Tags { get; set; }
	}
	/// <summary>
	/// Count is an ordinary member with value 3 like the others, not a length computed from this
	/// enum.
	/// </summary>
	public enum FileFeature : int {
		Revisions = 0,
		DownloadURL = 1,
		Thumbnail = 2,
		Count = 3,
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(FileRevisionDetails_JsonNetConverter))]
	public interface FileRevisionDetails : IRTTI {
		long Version { get; set; }
		string Comment { get; set; }
		/// <summary>
		/// Sha256 is held as a string.
		/// </summary>
		string Sha256 { get; set; }
		/// <summary>
		/// Size is an int, so it cannot exceed int.MaxValue (2147483647), while Version above is a
		/// long.
		/// </summary>
		int Size { get; set; }
	}
}

namespace Net.Sylerex.Octopus.Files {
	/// <summary>
	/// ASC is 0, so default(OrderBy) is ascending; there is no None member.
	/// </summary>
	public enum OrderBy : int {
		ASC = 0,
		DESC = 1,
	}	
	/// <summary>
	/// default(SortBy) is UpdatedAt.
	/// </summary>
	public enum SortBy : int {
		UpdatedAt = 0,
		Name = 1,
		Id = 2,
		CreatedAt = 3,
		Author = 4,
	}
}
