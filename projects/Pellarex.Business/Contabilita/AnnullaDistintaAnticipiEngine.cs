/*
 * Cancels the entry that presented an advance slip and reopens the slip. The
 * "AnnullaPresentazione" action loads the presentation entry through a PrimaNotaEngine, marks it
 * deleted and runs its checks. Only if the checks pass does one transaction delete the entry, put
 * back the payment type and company bank on the slip's due dates and documents, and reset the slip
 * itself. Any failure rolls back all of these steps together.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class AnnullaDistintaAnticipiEngine : ModalEngineBase
    {
        protected AnnullaDistintaAnticipiEngine(string itemName) : base(itemName) { }

        protected AnnullaDistintaAnticipiEntity Entity { get { return mEntity as AnnullaDistintaAnticipiEntity; } }
     
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = null;

            // Other action names return null.
            if (actionName == "AnnullaPresentazione")
            {
                AnnullaDistintaAnticipiEntity entity = (AnnullaDistintaAnticipiEntity)mEntity;
                resultEntity = AnnullaPresentazione(entity.IdPNPresentazione, entity.IdDistinta);
            }

            return resultEntity;
        }

        private ResultEntity AnnullaPresentazione(int idPrimaNotaDaCancellare, int idDistinta)
        {
            PrimaNotaEngine primaNotaCont = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");

            // The check and the update act on the engine's own entity, which is the one read here
            // and flagged Deleted.
            PrimaNotaContabileEntity primaNotaContEntity = primaNotaCont.ExecuteRead<PrimaNotaContabileEntity>(idPrimaNotaDaCancellare);
            primaNotaContEntity.EntityState = CardEntityState.Deleted;
            MessageList msgList = new MessageList();
            primaNotaCont.ExecuteCheckEntity(msgList);
            DataDB db = DataDBFactory.DBCreate();
            ResultEntity resultEntity = new ResultEntity();
            // When the check fails, nothing is written and the check messages are returned; on
            // success the result is empty.
            if(primaNotaContEntity.IsValidated)
            {
                try
                {
                    db.Open();
                    // The cleaning steps share the deleting transaction, so a rollback undoes the
                    // deletion and every restored value together.
                    db.BeginTransaction();
                    primaNotaCont.ExecuteUpdate(db);
                    PulisciTipologiaPagamento(db);
                    PulisciBancaDitta(db);
                    PulisciDistinta(db);
                    db.CommitTransaction();
                }
                catch
                {
                    db.RollbackTransaction();
                    // The exception is rethrown after the rollback, and the finally block closes
                    // the connection in either case.
                    throw;
                }
                finally
                {
                    db.Close();
                }
            }
            else
            {
                resultEntity.MessageList.Add(msgList);
            }

            return resultEntity;
        }

        private void PulisciTipologiaPagamento(DataDB db)
        {
            // Zero means no bank payment type was set, so the due dates are left alone. Otherwise
            // only the slip's instalments with TipoRata 0 that still carry the bank type get back
            // the type from the payment-condition row with the same instalment number.
            if (Entity.IdTipologiaPagamentoBanca != 0)
            {
                string sqlCommand = string.Format(@"UPDATE CogScadenze
                                SET IdTipologiaPagamento = P.IdTipologiaPagamento
                                FROM COGScadenze S
                                INNER JOIN COGPrimeNoteRCont r on r.IdScadenza = S.IdScadenza
                                Inner Join COGPrimeNoteTeste t on t.IdPrimaNota = r.IdPrimaNota
                                INNER JOIN STDCondizioniPagamentoRighe P ON P.CodPagamento = t.CodPagamento and s.NrRata = p.NrRata
                                where T.IdDistintaAnticipi = {0} And S.TipoRata = 0 AND S.IdTipologiaPagamento = {1}", Entity.IdDistinta, Entity.IdTipologiaPagamentoBanca);
                db.ExecuteScalar(sqlCommand);
            }
        }

        private void PulisciBancaDitta(DataDB db)
        {
            // Zero skips this step. Otherwise the due dates and document heads linked to the
            // slip's entries that still hold this bank get the customer's own bank again.
            if (Entity.BancaDitta != 0)
            {
                string sqlCommand = string.Format(@"UPDATE CogScadenze
                                SET IdBancaDitta = C.IdBancaDitta
                                FROM COGScadenze S
                                INNER JOIN COGPrimeNoteRCont r on r.IdScadenza = S.IdScadenza
                                Inner Join COGPrimeNoteTeste t on t.IdPrimaNota = r.IdPrimaNota
                                INNER JOIN STDAnagraficaClienti C ON C.IdAnagrafica = S.IdAnagrafica
                                where T.IdDistintaAnticipi = {0} And S.TipoRata = 0 AND S.IdBancaDitta = {1}", Entity.IdDistinta, Entity.BancaDitta);
                db.ExecuteScalar(sqlCommand);
                sqlCommand = string.Format(@"UPDATE ATTDocTeste
                                SET IdBancaDitta = C.IdBancaDitta
                                FROM AttDocTeste AT
                                Inner Join COGPrimeNoteTeste t on t.IdDoc = AT.IdDoc AND AT.TipoDocumento = T.TipoDocumento
                                INNER JOIN STDAnagraficaClienti C ON C.IdAnagrafica = AT.IdAnagrafica
                                where T.IdDistintaAnticipi = {0} And AT.IdBancaDitta = {1}", Entity.IdDistinta, Entity.BancaDitta);
                db.ExecuteScalar(sqlCommand);
            }
        }

        private void PulisciDistinta(DataDB db)
        {
            // The slip returns to Aperta with no presentation entry and no presentation date, so
            // it can be presented again.
            string sqlCommand = string.Format(@"UPDATE COGDistinteAnticipiTeste
                                SET StatoDistinta = {0}, IdPnPresentazione = 0, DataPresentazione = NULL
                                FROM COGDistinteAnticipiTeste
                                where IdDistinta = {1}", (int)Pellarex.Enum.StatoDistinteAnticipi.Aperta, Entity.IdDistinta);
            db.ExecuteScalar(sqlCommand);
        }

    }
}
