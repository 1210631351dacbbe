/*
 * Sends trait values to the remote service, but only when more than 24 hours have passed since the
 * last recorded dispatch, and skips values equal to those last sent. TrySendTraits builds one
 * batch from the custom and system maps by comparing each value with the persisted SentTraits. An
 * empty batch only moves the dispatch time forward. A non-empty batch is submitted through the
 * client. On success the values and batch time are recorded and saved. On failure the batch is
 * retried through a DefferedCall, with at most three submissions per batch, unless the error is an
 * empty-config error, which stops the retries. The sendingInProcess flag keeps a single submission
 * in flight.
 */
using SyleRex.TG.Core;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests.Vortex;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using System;
using System.Collections.Generic;

namespace SyleRex.TG.General.Traits
{
    public class TraitsSender : ControllerWithSave<TraitsSenderState>
    {
        /// <summary>
        /// The comparison is strict, so exactly 24 hours since the last dispatch does not yet start
        /// a new batch.
        /// </summary>
        private const int DISPATCH_PERIOD_IN_HOURS = 24;
        /// <summary>
        /// Counted per batch in sendAttempts, which CheckUpdatesRemoteTraits sets back to zero;
        /// once a batch has been submitted this many times, the next SendBatch returns without
        /// sending.
        /// </summary>
        private const int MAX_SEND_ATTEMPTS = 3;

        private readonly LogonStrategyController logonStrategy;
        /// <summary>
        /// Retry timer with a single 60-second interval; the true argument lets a regained internet
        /// connection end the wait early.
        /// </summary>
        private readonly DefferedCall defferedCall = new DefferedCall(true, 60);

        /// <summary>
        /// True while a submission waits for its callback. Both entry points return early while it
        /// is set, and every callback path clears it.
        /// </summary>
        private bool sendingInProcess;
        private int sendAttempts;

        public TraitsSender(LogonStrategyController logonStrategy) : base(TGFilesPaths.User.SentTraits, true)
        {
            this.logonStrategy = logonStrategy;
            this.Load(new TraitsSenderState());
        }

        /// <summary>
        /// Callers can invoke this often, because the in-flight flag and the 24-hour check make
        /// most calls return without doing any work.
        /// </summary>
        public void TrySendTraits(
            StatefulVortexClient client,
            Dictionary<string, AbstractVariable> customContexts,
            Dictionary<string, AbstractVariable> systemContexts)
        {
            this.CheckUpdatesRemoteTraits(client, customContexts, systemContexts);
        }

        private void CheckUpdatesRemoteTraits(
            StatefulVortexClient client,
            Dictionary<string, AbstractVariable> customContexts,
            Dictionary<string, AbstractVariable> systemContexts)
        {
            if (this.sendingInProcess)
                return;

            // Captured once and passed on as batchCreationTime, so a successful send records when
            // the batch was built, not when the reply arrived.
            var now = IndependentClock.ReliableUtcNow;
            if ((now - this.State.LastTimeOfDispatch).TotalHours > DISPATCH_PERIOD_IN_HOURS)
            {
                MeasureController.MeasureStart("TraitsSender.GetBatch()");

                var resultToSend = this.GetBatch(customContexts, systemContexts, out var result);

                MeasureController.MeasureEnd("TraitsSender.GetBatch()");

                // When nothing has changed, the dispatch time still advances and is saved, so the
                // next check waits another full period.
                if (resultToSend.Count == 0)
                {
                    this.State.LastTimeOfDispatch = IndependentClock.ReliableUtcNow;
                    this.Save();
                    return;
                }

                // Начинаем заново
                this.sendAttempts = 0;
                this.defferedCall.Reset();

                this.SendBatch(client, result, resultToSend, now);
            }
        }

        /// <summary>
        /// Collects changed traits from both maps into the list that is submitted, and puts a copy
        /// of each into result under its name so it can be recorded on success. Custom traits are
        /// visited first. A key that changed in both maps makes target.Add throw on the duplicate.
        /// </summary>
        private List<TraitsInfo> GetBatch(
            Dictionary<string, AbstractVariable> customContexts,
            Dictionary<string, AbstractVariable> systemContexts,
            out Dictionary<string, AbstractVariable> result)
        {
            var batch = new List<TraitsInfo>();
            result = new Dictionary<string, AbstractVariable>();

            this.GetBatchInternal(batch, customContexts, result);
            this.GetBatchInternal(batch, systemContexts, result);

            return batch;
        }

        private void GetBatchInternal(List<TraitsInfo> batch,
            Dictionary<string, AbstractVariable> source, Dictionary<string, AbstractVariable> target)
        {
            foreach (var context in source)
            {
                // Traits with no value are neither sent nor recorded.
                if (!context.Value.HasValue) continue;

                // A trait is skipped only if a value was sent for it before and that value equals
                // the current one.
                if (this.State.SentTraits.TryGetValue(context.Key, out var value) && context.Value.Equals(value))
                    continue;

                batch.Add(new TraitsInfo(context.Key, context.Value.Type, context.Value.GetJsonToken()));

                // Stores Copy() of the value instead of the caller's variable, for recording once
                // the send succeeds.
                target.Add(context.Key, context.Value.Copy());
            }
        }

        private void SendBatch(
            StatefulVortexClient client,
            Dictionary<string, AbstractVariable> contexts,
            List<TraitsInfo> contextsToSend, DateTime batchCreationTime)
        {
            // Guards against re-entry; a retry scheduled by OnFailed clears the flag just before
            // it calls back in.
            if (this.sendingInProcess)
                return;

            // Example: the first submission makes the count 1, and two failed retries make it 2
            // and then 3. After a third failure the scheduled call makes it 4 and returns, with
            // sendingInProcess already false.
            this.sendAttempts++;
            //Выходим по лимиту попыток
            if (this.sendAttempts > MAX_SEND_ATTEMPTS)
                return;

            this.sendingInProcess = true;

            // Records the batch values as sent and the batch time as the last dispatch, then
            // persists the state; the response content is not read.
            void OnSend(TGResponse<VortexEventId> result)
            {
                this.State.LastTimeOfDispatch = batchCreationTime;
                foreach (var pair in contexts)
                {
                    this.State.SentTraits[pair.Key] = pair.Value;
                }

                this.sendingInProcess = false;
                this.Save();
            }

            void OnFailed(Exception ex)
            {
                ConfigDebug.LogWarning("TraitsController:: Sending contexts failed. " + ex.Message);

                // An empty-config error ends retrying for this batch. Any other error schedules a
                // resend on the deferred timer, and the flag stays set until that retry starts.
                switch (ex)
                {
                    case EmptyVortexConfigException _:
                        this.sendingInProcess = false;
                        break;
                    default:
                        this.defferedCall.Call(() =>
                        {
                            this.sendingInProcess = false;
                            this.SendBatch(client, contexts, contextsToSend, batchCreationTime);
                        });
                        break;
                }
            }

            // The device id and id type come from the logon strategy, and the in-flight flag stays
            // set until OnSend or OnFailed runs.
            client.SubmitContexts(
                contextsToSend, this.logonStrategy.DeviceId,
                this.logonStrategy.DeviceIdType,
                OnSend, OnFailed);
        }
    }
}
