using System;
using System.IO;
using SyleRex.TG.Json;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Core.Persistence
{
    /// <summary>
    /// The outcome of one load: what happened and, on failure, why.
    /// </summary>
    public class LoadingResult
    {
        public LoadingResultEnum Result = LoadingResultEnum.FileNotExists;
        public string ErrorMessage;
    }

    /// <summary>
    /// Saves and loads one file. Write failures of every manager are reported through the one
    /// WriteOnDiskFailed event.
    /// </summary>
    public abstract class BasePersistenceManager
    {
        public static event Action<Exception> WriteOnDiskFailed;

        protected IJsonSerializer json = new PersistanceJsonSerializer();

        public abstract void Save<T>(T state);

        public abstract void Delete();

        protected abstract T DoLoad<T>(T defVal, out LoadingResult loadingState, bool removeOnParsingFail, bool isLoggingError);

        /// <summary>
        /// result is the loaded state, or defVal when there is none or it cannot be read.
        /// </summary>
        public LoadingResult Load<T>(T defVal, out T result, bool removeOnParsingFail = false, bool isLoggingError = true)
        {
            result = DoLoad(defVal, out var loadingState, removeOnParsingFail, isLoggingError);
            return loadingState;
        }

        public T Load<T>(T defVal = default(T)) => DoLoad(defVal, out _, false, true);

        protected static void RaiseWriteOnDiskFailed(Exception exception) => WriteOnDiskFailed?.Invoke(exception);

        protected void LogError(string message, bool isLoggingError)
        {
            if (isLoggingError) FlowDebug.LogError(message);
        }
    }

    /// <summary>
    /// The files of downloaded bundles (configs, manifests, flows, events, experiments, binaries).
    /// Bytes and text are kept as they are, other data as JSON, none encrypted: the file storage
    /// moves a bundle's binaries on and hands them out as they are on disk (the key is not used).
    /// </summary>
    public class BundlePersistenceManager : PersistenceManager
    {
        public BundlePersistenceManager(string path, string key) : base(path, null)
        {
            json = new JsonDotNetSerializer();
        }

        public static LoadingResult Load<T>(string key, string path, T defVal, out T result, bool removeOnParsingFail, bool isLoggingError) =>
            new BundlePersistenceManager(path, key).Load(defVal, out result, removeOnParsingFail, isLoggingError);

        public override void Save<T>(T state)
        {
            if (state is byte[] bytes) { if (CreateDirectory()) File.WriteAllBytes(dataPath, bytes); }
            else if (state is string text) SaveText(text);
            else base.Save(state);
        }

        private void SaveText(string text)
        {
            if (key != null && !Encrypt<string>(ref text)) return;
            if (!CreateDirectory()) return;
            WriteAllText<string>(dataPath, text);
        }

        protected override T DoLoad<T>(T defVal, out LoadingResult loadingState, bool removeOnParsingFail, bool isLoggingError)
        {
            if (typeof(T) != typeof(string)) return base.DoLoad(defVal, out loadingState, removeOnParsingFail, isLoggingError);
            loadingState = new LoadingResult();
            if (!File.Exists(dataPath)) return defVal;
            try
            {
                var text = File.ReadAllText(dataPath);
                if (key != null) text = Cryptography.Decrypt(text, key);
                loadingState.Result = LoadingResultEnum.Success;
                return (T)(object)text;
            }
            catch (Exception exception)
            {
                if (removeOnParsingFail) File.Delete(dataPath);
                loadingState.Result = LoadingResultEnum.ParsingFailed;
                loadingState.ErrorMessage = StringUtils.Format("Fail loading \"{0}\": {1}", Path.GetFileName(dataPath), exception.Message);
                LogError(loadingState.ErrorMessage, isLoggingError);
                return defVal;
            }
        }
    }
}
