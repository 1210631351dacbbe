using Newtonsoft.Json;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    /// <summary>
    /// Base for every queued server request; the abstract flags decide saving, timing and failure
    /// handling.
    /// </summary>
    public abstract class BookkeeperQueueRequestBase
    {
        /// <summary>
        /// JsonProperty makes this private flag part of the saved request, so it survives a
        /// restart.
        /// </summary>
        [JsonProperty]
        private bool unprocessed;

        /// <summary>
        /// Serializable requests should be saved+restored after game restart and sent to server in same order as calculated number of retry times
        /// </summary>
        public abstract bool IsSerializable();

        /// <summary>
        /// Force execute means execute immediatly even if it was added in queue while processing
        /// </summary>
        public abstract bool IsForceExecute();

        /// <summary>
        /// Fast failed means if request can't be processed due to problem - it should complete with fail immediatly
        /// </summary>
        public abstract bool IsFailFast();

        /// <summary>
        /// Checks if request can be added to queue
        /// </summary>
        public abstract bool OnAddedToQueue();

        /// <summary>
        /// Process method
        /// </summary>
        /// <param name="visitor">Visitor which defines what we should do with this request</param>
        public abstract void Process(IBookkeeperVisitor visitor);

        /// <summary>
        /// Has no JsonProperty and is private, so Json.NET does not save it; a restored request
        /// always starts as not current.
        /// </summary>
        private bool isCurrentRequest = false;
        public void SetAsProcessing(bool value)
        {
            isCurrentRequest = value;
        }

        public bool IsCurrentRequest()
        {
            return isCurrentRequest;
        }

        /// <summary>
        /// Reads the saved unprocessed flag; it is only changed through SetAsUnprocessed.
        /// </summary>
        public bool IsNeverProcessed()
        {
            return unprocessed;
        }

        public void SetAsUnprocessed(bool value)
        {
            unprocessed = value;
        }
    }
}
