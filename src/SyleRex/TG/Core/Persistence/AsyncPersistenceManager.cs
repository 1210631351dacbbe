/*
 * Persists one value as JSON in a file, optionally encrypted, doing the disk work in Threader
 * tasks and returning results through MainThreadDispatcher. Save serializes on the calling thread,
 * then encrypts and writes inside a task. Load reads, decrypts and deserializes inside a task, and
 * it always answers through the callback, using the supplied default when anything fails. Both
 * tasks lock the instance, so saves and loads on one manager never overlap on the file.
 */
using System;
using System.IO;

using SyleRex.TG.Json;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Core.Persistence
{
    public class AsyncPersistenceManager
    {
        /// <summary>
        /// Shared by every instance, while each instance passes its own key to Encrypt and Decrypt.
        /// </summary>
        private static readonly Cryptography Cryptography = new Cryptography("KEY_PLACEHOLDER_", "IV_PLACEHOLDER__");
        private readonly IJsonSerializer json = new PersistanceJsonSerializer();

        protected string dataPath;
        protected string key;

        public AsyncPersistenceManager(string path, string encryptionKey)
        {
            if (path == null)
                throw new ArgumentNullException("Path can't be null!");

            dataPath = path;
            // With a null key, the file is written and read as plain JSON.
            key = encryptionKey;
        }

        public void Save<T>(T state)
        {
            // Serialized before the task is queued, so the file holds the state as it was at the
            // call, even if the caller changes it afterwards.
            var data = json.Serialize(state);

            Threader.ProcessTask(() =>
            {
                lock (this)
                {
                    if (key != null)
                        data = Cryptography.Encrypt(data, key);

                    var dir = Path.GetDirectoryName(dataPath);
                    // Creates any missing parent folders and does nothing when they already exist.
                    Directory.CreateDirectory(dir);

                    File.WriteAllText(dataPath, data);
                }
            });
        }

        public void Load<T>(Action<T> callback, T defval)
        {
            // Catches only failures that happen while scheduling the task; DoLoad handles errors
            // that happen inside it.
            try
            {
                DoLoad(callback, defval);
            }
            catch (Exception)
            {
                MainThreadDispatcher.Enqueue(() =>
                {
                    callback(defval);
                });
            }
        }

        private void DoLoad<T>(Action<T> callback, T defVal)
        {
            Threader.ProcessTask(() =>
            {
                lock (this)
                {
                    if (File.Exists(dataPath))
                    {
                        T state;
                        try
                        {
                            var data = File.ReadAllText(dataPath);

                            if (key != null)
                                data = Cryptography.Decrypt(data, key);

                            state = json.Deserialize<T>(data);
                        }
                        catch (Exception)
                        {
                            state = defVal;
                        }

                        MainThreadDispatcher.Enqueue(() =>
                        {
                            // A file whose JSON deserializes to null also yields the default.
                            callback(state != null ? state : defVal);
                        });
                    }
                    else
                    {
                        MainThreadDispatcher.Enqueue(() =>
                        {
                            callback(defVal);
                        });
                    }
                }
            });
        }
    }
}
