/*
 * Cancels the presentation of a bill batch. Action reads the current entity's entry id and batch
 * id and passes them to AnnullaPresentazione. That method loads the accounting entry, flags it as
 * deleted and runs the entry checks. If the entry is validated, it applies the entry update and
 * two UPDATE statements in one database transaction.
 */
using System;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Engine dello screenmask AnnullaPresentazione
    /// </summary>
    public class AnnullaPresentazioneEngine : ModalEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">nome dello screenmask</param>
        protected AnnullaPresentazioneEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Uses an as cast, so it returns null when mEntity is of another type.
        /// </summary>
        protected AnnullaPresentazioneEntity Entity
        {
            get
            {
                return mEntity as AnnullaPresentazioneEntity;
            }
        }

        /// <summary>
        /// Metodo principale del'nengine
        /// </summary>
        /// <param name="actionName">azione chiamato dal frame work (click del pulsante OK)</param>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;
            // Only the "AnnullaPresentazione" action is handled. Any other name returns null, not
            // an empty ResultEntity.
            if (actionName == "AnnullaPresentazione")
            {
                // A direct cast, unlike the Entity property, so a wrong entity type throws
                // InvalidCastException here.
                AnnullaPresentazioneEntity annulla = (AnnullaPresentazioneEntity)mEntity;
                result = AnnullaPresentazione(annulla.IdPrimaNota, annulla.IdDistinta);
            }
            return result;
        }

        /// <summary>
        /// Azione che annulla la presentazione di una distinta
        /// </summary>
        /// <param name="idPrimaNotaDaCancellare">testata Contabile prima nota da cancellare</param>
        /// <param name="idDistinta">testata Contabile distinta</param>
        private ResultEntity AnnullaPresentazione(int idPrimaNotaDaCancellare, int idDistinta)
        {
            PrimaNotaEngine primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            PrimaNotaContabileEntity primaNotaContabile = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>(idPrimaNotaDaCancellare, false);
            // The state and DaCancellazioneDistinta are set before ExecuteCheckEntity and
            // ExecuteUpdate, so both run on the entry in its deleted state.
            primaNotaContabile.EntityState = CardEntityState.Deleted;
            primaNotaContabile.DaCancellazioneDistinta = true;
            MessageList checks = new MessageList();
            // Messages collected here reach the caller only when validation fails.
            primaNotaEngine.ExecuteCheckEntity(checks);
            DataDB dataDB = DataDBFactory.DBCreate();
            // Sets StatoEffetto to 0 and AnnotazioneModificata to false on every due date linked
            // to the batch.
            string queryScadenze = "UPDATE COGScadenze " +
                            "SET StatoEffetto = 0, AnnotazioneModificata = CAST(0 AS BIT) " +
                            "WHERE IdDistinta = @IdDistinta ";
            // Sets StatoDistinta to 1 and unlinks the entry with IdPrimaNota 0. It clears the
            // presentation date and reference and zeroes every outcome count and amount.
            string queryDistinta = "UPDATE CogDistinte " +
                            "SET StatoDistinta = 1, IdPrimaNota = 0, " +
                            "DataPresentazione = NULL, Riferimento = '', " +
                            "NrEffettiAttesaEsito = 0, NrEffettiPagati = 0, " +
                            "NrEffettiInsoluti = 0, NrEffettiRichiamati = 0, " +
                            "ImportoEffettiAttesaEsitoVB = 0, ImportoEffettiPagatiVB = 0, " +
                            "ImportoEffettiInsolutiVB = 0, ImportoEffettiRichiamatiVB = 0 " +
                            "WHERE IdDistinta = @IdDistinta ";
            // A result with no messages means the cancellation succeeded.
            ResultEntity result = new ResultEntity();
            // Nothing is written unless the entry passed validation.
            if (primaNotaContabile.IsValidated)
            {
                try
                {
                    dataDB.Open();
                    // The entry update and both UPDATE statements share one transaction, so they
                    // are applied together or not at all.
                    dataDB.BeginTransaction();
                    primaNotaEngine.ExecuteUpdate(dataDB);
                    dataDB.ExecuteCommand(queryScadenze, new DataParameter("@IdDistinta", DataType.Int, idDistinta));
                    dataDB.ExecuteCommand(queryDistinta, new DataParameter("@IdDistinta", DataType.Int, idDistinta));
                    dataDB.CommitTransaction();
                }
                catch
                {
                    // Rolls back and rethrows the original exception. The finally block still
                    // closes the connection.
                    dataDB.RollbackTransaction();
                    throw;
                }
                finally
                {
                    dataDB.Close();
                }
            }
            else
                result.MessageList.Add(checks);
            return result;
        }
    }
}
