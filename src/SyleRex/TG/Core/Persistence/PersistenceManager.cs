/*
 * Saves one state object to a fixed file path and loads it back as JSON, optionally encrypted with
 * the instance's key by a Cryptography object that every instance shares. Save runs four steps in
 * order: serialize, encrypt (only when a key is set), ensure the directory exists, then write
 * through a temporary file. Each step logs and returns false on failure, which stops the chain.
 * AsyncSerializationSave serializes and encrypts on a thread-pool thread, then queues the
 * directory and file steps to MainThreadDispatcher. DoLoad reverses the chain, reports the outcome
 * in a LoadingResult and returns the caller's default on any failure.
 */
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

using SyleRex.TG.Json;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Core.Persistence
{
	/// <summary>
	/// Class provides functions to save game state (called "state" to simplify).
	/// </summary>
	public class PersistenceManager : BasePersistenceManager
	{
		private const string CRYPTOGRAPHY_SALT = "SALT_PLACEHOLDER";
		private const string CRYPTOGRAPHY_VECTOR = "VECTOR_PLACEHOLD";

		/// <summary>
		/// Static, so all instances share one Cryptography built from the two constants; only the
		/// key passed to Encrypt and Decrypt differs per instance.
		/// </summary>
		protected static readonly Cryptography Cryptography = new Cryptography(CRYPTOGRAPHY_SALT, CRYPTOGRAPHY_VECTOR);

		protected readonly string dataPath;
		/// <summary>
		/// Null turns off both encryption in Save and decryption in DoLoad, so a file reads back
		/// only through an instance with the same key setting as the one that wrote it.
		/// </summary>
		protected readonly string key;

		/// <summary>
		/// key encrypts the file (none when null); plainJson keeps it as JSON without type names.
		/// </summary>
		public PersistenceManager(string path, string key, bool plainJson = false)
		{
			dataPath = path ?? throw new ArgumentNullException(nameof(path));
			this.key = key;
			// Without plainJson the json serializer inherited from the base class is kept;
			// Serialize and DoLoad both use whichever one is set here.
			if (plainJson) json = new BaseJsonSerializer();
		}

		#region Save
		/// <summary>
		/// Store given state to disk.
		/// </summary>
		/// <typeparam name="T">Type of state.</typeparam>
		/// <param name="state">State to save.</param>
		public override void Save<T>(T state)
		{
			string serialized = null;
			if (!Serialize(state, ref serialized))
				return;

			if (key != null && !Encrypt<T>(ref serialized))
				return;

			if (!CreateDirectory())
				return;

			WriteAllText<T>(dataPath, serialized);
		}

		public override void Delete()
		{
			File.Delete(dataPath);
		}

		/// <summary>
		/// Store given state to disk in background thread
		/// - serialization is done in background thread, saving result to file - on main thread.
		/// </summary>
		/// <typeparam name="T">Type of state.</typeparam>
		/// <param name="state">State to save.</param>
		public void AsyncSerializationSave<T>(T state)
		{
			// The lambda captures state itself, so for a reference type any change the caller
			// makes before the pool thread serializes it ends up in the file.
			ThreadPool.QueueUserWorkItem(obj => InternalAsyncSerializationSave(state));
		}

		private void InternalAsyncSerializationSave<T>(T state)
		{
			// The callback runs only when AsyncSerialize gets through serialization and
			// encryption; on failure those steps have already logged, and nothing is queued.
			AsyncSerialize(state, serialized =>
			{
				if (!CreateDirectory())
					return;

				WriteAllText<T>(dataPath, serialized);
			});
		}

		private void AsyncSerialize<T>(T state, Action<string> resultCallback)
		{
			string serialized = null;
			if (!Serialize(state, ref serialized))
				return;

			if (key != null && !Encrypt<T>(ref serialized))
				return;

			MainThreadDispatcher.Enqueue(() =>
			{
				resultCallback.Invoke(serialized);
			});
		}

		protected void WriteAllText<T>(string path, string serialized)
		{
			try
			{
				// The data goes fully into path plus .tmp first and only then takes the target's
				// place, e.g. state.json.tmp replaces state.json; File.Replace needs an existing
				// destination, so a first save moves the temporary file instead.
				File.WriteAllText(path + ".tmp", serialized);
				if (File.Exists(path))
					File.Replace(path + ".tmp", path, null);
				else
					File.Move(path + ".tmp", path);
			}
			catch (Exception exception)
			{
				// remove temporary file on error (existing file is kept)
				File.Delete(path + ".tmp");
				FlowDebug.LogError("PersistenceManager:: Can't save {0} to \"{1}\".\nError: \"{2}\"\nStack trace: \"{3}\"",
				                   typeof (T).FullName, Path.GetFileName(dataPath), exception.Message,
				                   exception.StackTrace);
				RaiseWriteOnDiskFailed(exception);
			}
		}

		protected bool CreateDirectory()
		{
			try
			{
				// For a dataPath such as saves/state.json this yields saves, which is created
				// along with any missing parents before the write.
				string directoryPath = Path.GetDirectoryName(dataPath);
				if (!Directory.Exists(directoryPath))
					Directory.CreateDirectory(directoryPath);
			}
			catch (Exception exception)
			{
				FlowDebug.LogError("PersistenceManager:: Can't create directory \"{0}\" for \"{1}\".\nError: \"{2}\"\nStack trace: \"{3}\"",
				                   Path.GetDirectoryName(dataPath), Path.GetFileName(dataPath), exception.Message,
				                   exception.StackTrace);
				return false;
			}

			return true;
		}

		protected bool Encrypt<T>(ref string serialized)
		{
			try
			{
				serialized = Cryptography.Encrypt(serialized, key);
			}
			catch (Exception exception)
			{
				FlowDebug.LogError("PersistenceManager:: Can't encrypt {0} to \"{1}\".\nError: \"{2}\"\nStack trace: \"{3}\"", serialized,
				                   Path.GetFileName(dataPath), exception.Message, exception.StackTrace);
				return false;
			}

			return true;
		}

		protected bool Serialize<T>(T state, ref string serialized)
		{
			try
			{
				serialized = json.Serialize(state);
			}
			catch (Exception exception)
			{
				FlowDebug.LogError("PersistenceManager:: Can't serialize {0}.\nError: \"{1}\"\nStack trace: \"{2}\"",
								   typeof(T).FullName, exception.Message,
								   exception.StackTrace);
				return false;
			}

			return true;
		}
		#endregion

		#region Load
		/// <summary>
		/// A missing file returns defVal with FileNotExists, without logging or deleting. A failed
		/// read, decrypt or parse each returns defVal with ParsingFailed and a message. When
		/// removeOnParsingFail is set, the file is deleted so the next load sees FileNotExists, and
		/// isLoggingError is passed through to LogError.
		/// </summary>
		protected override T DoLoad<T>(T defVal, out LoadingResult loadingState, bool removeOnParsingFail, bool isLoggingError)
		{
			loadingState = new LoadingResult();
			if (File.Exists(dataPath))
			{
				string encodedData;
				try
				{
					encodedData = File.ReadAllText(dataPath);
				}
				catch (Exception exception)
				{
					if(removeOnParsingFail)
						File.Delete(dataPath);
					loadingState.Result = LoadingResultEnum.ParsingFailed;
					loadingState.ErrorMessage = StringUtils.Format("Fail loading from disk state ({0}) from \"{1}\"\nError message: \"{2}\"", typeof (T).FullName,
					                                                Path.GetFileName(dataPath), exception.Message);
					LogError(loadingState.ErrorMessage, isLoggingError);
					return defVal;
				}
				
				if (key != null)
				{
					try
					{
						encodedData = Cryptography.Decrypt(encodedData, key);
					}
					catch (Exception exception)
					{
						if(removeOnParsingFail)
							File.Delete(dataPath);
						loadingState.Result = LoadingResultEnum.ParsingFailed;
						loadingState.ErrorMessage = StringUtils.Format("Fail decrypting state ({0}) from \"{1}\"\nEncoded string: \"{2}\"\nError message: \"{3}\"", typeof (T).FullName,
						                                                Path.GetFileName(dataPath), encodedData, exception.Message);
						LogError(loadingState.ErrorMessage, isLoggingError);
						return defVal;
					}
				}
				
				T state;
				try
				{
					state = json.Deserialize<T>(encodedData);
					// A null result, e.g. from a file holding the JSON text null, is turned into
					// an exception so it takes the same failure path and returns defVal rather
					// than null.
					if(state == null)
						throw new JsonException("Object is null.");
				}
				catch (Exception exception)
				{
					if(removeOnParsingFail)
						File.Delete(dataPath);
					loadingState.Result = LoadingResultEnum.ParsingFailed;
					loadingState.ErrorMessage = StringUtils.Format("Fail parsing string \"{0}\" to state ({1}) from \"{2}\". {3}", encodedData, typeof (T).FullName,
					                                                Path.GetFileName(dataPath), exception.Message);
					LogError(loadingState.ErrorMessage, isLoggingError);
					return defVal;
				}

				loadingState.Result = LoadingResultEnum.Success;
				return state;
			}
			else
			{
				loadingState.Result = LoadingResultEnum.FileNotExists;
				return defVal;
			}
		}
		#endregion
	}
}
