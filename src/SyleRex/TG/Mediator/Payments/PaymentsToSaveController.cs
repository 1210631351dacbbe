/*
 * Keeps a persisted queue of payment models waiting to be sent to the server, keyed by transaction
 * id. A save runs as a two-phase handshake: GetPaymentsToSave snapshots the queue, and the caller
 * must then call SavedSuccess or SavingFail before another snapshot is allowed.
 */
using System.Collections.Generic;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Mediator.Controller;
using UnityEngine;

namespace SyleRex.TG.Mediator.Payments
{
    public class PaymentsToSaveController : BaseController
    {
        private Dictionary<string, PaymentServerModel> paymentsToSave = new Dictionary<string, PaymentServerModel>();
        private Dictionary<string, PaymentServerModel> savingPayments;
        /// <summary>
        /// Static, so all instances share it and each new controller replaces it.
        /// </summary>
        private static PersistenceManager paymentsToSavePersistence;

        public PaymentsToSaveController()
        {
            // The file is keyed with the app id from settings, and any previously persisted queue
            // is loaded at construction.
            paymentsToSavePersistence = new PersistenceManager(TGFilesPaths.User.PaymentsToSave, settings.AppId.ToString());
            paymentsToSave = paymentsToSavePersistence.Load(paymentsToSave);
        }

        public Dictionary<string, PaymentServerModel> GetPaymentsToSave()
        {
            if (savingPayments != null)
            {
                FlowDebug.LogWarning("PaymentsToSaveController:: Previous payment save does not complete");
                throw new PreviousPaymentSaveDoesNotCompleteException();
            }

            // The snapshot is a separate dictionary, so payments added during a save stay only in
            // paymentsToSave and are not part of this round.
            savingPayments = new Dictionary<string, PaymentServerModel>();

            foreach (KeyValuePair<string, PaymentServerModel> paymentServerModel in paymentsToSave)
            {
                savingPayments.Add(paymentServerModel.Key, paymentServerModel.Value);
            }

            return savingPayments;
        }

        public void SavingFail()
        {
            if (savingPayments == null)
            {
                FlowDebug.LogWarning("PaymentsToSaveController:: Payment save does not started");
                throw new PaymentSaveDoesNotStartedException();
            }

            savingPayments = null;
        }

        public void SavedSuccess()
        {
            if (savingPayments == null)
            {
                FlowDebug.LogWarning("PaymentsToSaveController:: Payment save does not started");
                throw new PaymentSaveDoesNotStartedException();
            }

            if (savingPayments.Count > 0)
            {
                foreach (KeyValuePair<string, PaymentServerModel> paymentServerModel in savingPayments)
                {
                    // Only keys from the snapshot are removed, so entries added while the save was
                    // running survive and are persisted again.
                    paymentsToSave.Remove(paymentServerModel.Key);
                }

                paymentsToSavePersistence.Save(paymentsToSave);
            }

            savingPayments = null;
        }

        public void AddPaymentToSave(string transactionId, PaymentServerModel payment)
        {
            // Dictionary.Add throws ArgumentException if the transaction id is already queued. The
            // queue is written to disk on every addition.
            paymentsToSave.Add(transactionId, payment);

            paymentsToSavePersistence.Save(paymentsToSave);
        }

        public bool IsPaymentsToSave()
        {
            return paymentsToSave.Count > 0;
        }
    }
}
