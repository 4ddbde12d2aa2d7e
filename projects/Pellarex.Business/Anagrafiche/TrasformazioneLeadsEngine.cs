/*
 * Turns a lead into a customer from a modal dialog. On "Ok", VerificaPresenzaAnagrafica looks up
 * the VAT number and the fiscal code. It stores the id and type of any match in two fields, and
 * TrasformaLeadsInCliente switches on them. When the match is not a customer, a new customer is
 * built from the lead or from the matched record and saved. For a Cliente type, the lead's CRM
 * rows are deleted and its linked records are moved to that id. An existing customer found by the
 * lookup blocks everything with an error.
 */
namespace Pellarex.Anagrafiche
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Pellarex.Anagrafiche;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using Pellarex.EstroAF.Core;
    using Pellarex.Common;

    public class TrasformazioneLeadsEngine : ModalEngineBase
    {
        /// <summary>
        /// These fields receive the out values of each EsisteAnagrafica call and are read later by
        /// the transformation methods. They hold whatever the last lookup returned.
        /// </summary>
        private int mIdAnagraficaDaImportare;
        private TipoAnagrafica mTipoAnagraficaDaImportare;

        protected TrasformazioneLeadsEngine(string itemName) : base(itemName)
        {
        }

        private TrasformazioneLeadsEntity Entity
        {
            get { return mEntity as TrasformazioneLeadsEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // A null param leaves the entity as base.Read built it. Otherwise param must be a
            // TrasformazioneLeadsParamEntity, because each line casts it with as and dereferences
            // the result.
            if (param != null)
            {
                Entity.TipoAnagrafica = (param as TrasformazioneLeadsParamEntity).TipoAnagrafica;
                Entity.IdAnagrafica = (param as TrasformazioneLeadsParamEntity).IdAnagrafica;
                // RagioneFiscale and RagioneFiscale2 of the param feed RagioneSociale and
                // RagioneSociale2. RagioneSociale later appears in the success message.
                Entity.RagioneSociale = (param as TrasformazioneLeadsParamEntity).RagioneFiscale;
                Entity.RagioneSociale2 = (param as TrasformazioneLeadsParamEntity).RagioneFiscale2;
                Entity.CodiceFiscale = (param as TrasformazioneLeadsParamEntity).CodiceFiscale;
                Entity.PartitaIva = (param as TrasformazioneLeadsParamEntity).PartitaIva;
                Entity.AbilitaGestioneDateValidita = (param as TrasformazioneLeadsParamEntity).AbilitaGestioneDateValidita;
            }

            return Entity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity ret = new ResultEntity();

            // Any other action name returns an empty ResultEntity.
            if (actionName == "Ok")
            {
                EseguiTrasformazioneCliente(ret);
            }

            return ret;
        }

        protected virtual void EseguiTrasformazioneCliente(ResultEntity result)
        {
            // The lookup must run first, because it fills the fields that TrasformaLeadsInCliente
            // switches on.
            var hasMessage = VerificaPresenzaAnagrafica(result);

            if (!hasMessage)
                TrasformaLeadsInCliente(result, Entity.IdAnagrafica);
        }

        private bool VerificaPresenzaAnagrafica(ResultEntity result)
        {
            var anagraficheDataLayer = this.CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

            // A blank VAT number skips its lookup, and the same holds for the fiscal code. With
            // both blank, the two fields keep their earlier values.
            if (!string.IsNullOrWhiteSpace(Entity.PartitaIva))
            {
                var esiste = anagraficheDataLayer.EsisteAnagrafica("PartitaIva", Entity.PartitaIva, out mIdAnagraficaDaImportare, out mTipoAnagraficaDaImportare, Entity.AbilitaGestioneDateValidita,
                    UserContext.Current.DataApplicazione);
                // Only an existing Cliente is an error. A match of any other type stays in the
                // fields so that its data can be imported.
                if (esiste == true && mTipoAnagraficaDaImportare == TipoAnagrafica.Cliente)
                    result.MessageList.Add(new MessageItem("Esiste già un Cliente con la Partiva Iva {0}", -1, MessageType.Error, new string[] { Entity.PartitaIva }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodiceFiscale))
            {
                // When both codes are present, this second lookup overwrites the id and type from
                // the VAT lookup, so the fiscal-code match is the one used.
                var esiste = anagraficheDataLayer.EsisteAnagrafica("CodiceFiscale", Entity.CodiceFiscale, out mIdAnagraficaDaImportare, out mTipoAnagraficaDaImportare, Entity.AbilitaGestioneDateValidita,
                    UserContext.Current.DataApplicazione);
                if (esiste == true && mTipoAnagraficaDaImportare == TipoAnagrafica.Cliente)
                    result.MessageList.Add(new MessageItem("Esiste già un Cliente con il Codice Fiscale {0}", -1, MessageType.Error, new string[] { Entity.CodiceFiscale }));
            }

            // HasErrors checks the whole list, so errors already in result before this call also
            // stop the transformation.
            if (result.MessageList.HasErrors)
                return true;

            return false;
        }

        protected virtual void TrasformaLeadsInCliente(ResultEntity result, int idAnagrafica)
        {
            var db = DataDBFactory.DBCreate();

            // For example, a VAT match on a supplier leaves Fornitore in the field, so a new
            // customer is created from that supplier's record. Cliente reuses the existing id
            // instead. Values not listed here do nothing.
            switch (mTipoAnagraficaDaImportare)
            {
                case TipoAnagrafica.Nessuno:
                case TipoAnagrafica.Fornitore:
                case TipoAnagrafica.Agente:
                case TipoAnagrafica.Vettore:
                    ConvertiLeadsInNuovoCliente(result, idAnagrafica, db);
                    break;
                case TipoAnagrafica.Cliente:
                {
                    // No new record is created here. The lead's CRM rows are deleted and its
                    // records retargeted to the existing id, with an empty account so CodConto is
                    // left unchanged.
                    AggiornaDataBase(db, Entity.IdAnagrafica, this.mIdAnagraficaDaImportare, string.Empty);
                    break;
                }
                default:
                    break;
            }
        }

        protected virtual void ConvertiLeadsInNuovoCliente(ResultEntity result, int idAnagrafica, DataDB db)
        {
            AnagraficaClientiEngine clienteEngine = null;
            AnagraficaClientiEntity clienteEntity = null;

            // The new customer comes from the customer card engine, read with no id. The same
            // engine is later checked and saved.
            this.CreaAnagraficaCliente(out clienteEngine, out clienteEntity);

            AnagraficaEntity anagraficaDaImportareEntity = null;
            bool fromVerifica = false;

            // Nessuno reads the lead itself by idAnagrafica. The other types read the matched
            // record by mIdAnagraficaDaImportare, so an existing supplier, agent or carrier
            // supplies the data instead of the lead.
            switch (mTipoAnagraficaDaImportare)
            {
                case TipoAnagrafica.Nessuno:
                    anagraficaDaImportareEntity = this.CreateEngine<AnagraficaLeadsEngine>("AnagraficaLeads").ExecuteRead<AnagraficaLeadsEntity>(idAnagrafica);
                    break;
                case TipoAnagrafica.Agente:
                    anagraficaDaImportareEntity = this.CreateEngine<AnagraficaAgentiEngine>("AnagraficaAgenti").ExecuteRead<AnagraficaAgentiEntity>(mIdAnagraficaDaImportare);
                    break;
                case TipoAnagrafica.Vettore:
                    anagraficaDaImportareEntity = this.CreateEngine<AnagraficaVettoriEngine>("AnagraficaVettori").ExecuteRead<AnagraficaVettoriEntity>(mIdAnagraficaDaImportare);
                    break;
                case TipoAnagrafica.Fornitore:
                    anagraficaDaImportareEntity = this.CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori").ExecuteRead<AnagraficaFornitoriEntity>(mIdAnagraficaDaImportare);
                    break;
                default:
                    break;
            }

            this.ImportaAnagrafica(clienteEntity, anagraficaDaImportareEntity, fromVerifica);

            var messageList = clienteEngine.ExecuteCheckEntity();

            // Validation errors are copied as new items with the same text and type and index -1.
            // The method then returns before the database is opened.
            if (messageList.HasErrors)
            {
                var newList = new MessageList();

                foreach (MessageItem item in messageList)
                {
                    newList.Add(new MessageItem(item.Text, -1, item.Type));
                }

                result.MessageList.AddRange(newList);

                return;
            }

            try
            {
                db.Open();
                db.BeginTransaction();

                // The customer save and the lead cleanup share db's transaction, so an exception
                // in either leads to a rollback. IdAnagrafica and the account are read from
                // clienteEntity only after ExecuteUpdate.
                clienteEngine.ExecuteUpdate(db);

                AggiornaDataBase(db, idAnagrafica, clienteEntity.IdAnagrafica, ((AltriDati)clienteEntity.AltriDati).Conto);

                db.CommitTransaction();

                // Attachments are copied only after the commit.
                if (UtilityGestionale.DMSIsActive())
                {
                    CopiaAllegatiDMS(idAnagrafica, clienteEntity.IdAnagrafica);
                }

                result.MessageList.Add(new MessageItem($"Lead {Entity.RagioneSociale} trasformato in Cliente con successo", -1, MessageType.Info));
            }
            catch (Exception oException)
            {
                // The exception is reported as an error message with its text and is not rethrown.
                db.RollbackTransaction();
                result.MessageList.Add(new MessageItem(oException.Message, -1, MessageType.Error));
            }
            finally
            {
                db.Close();
            }
        }

        private void CopiaAllegatiDMS(int idAnagraficaLead, int idAnagraficaCliente)
        {
            var dmsEngine = new DMSEngine();
            // The lead's attachments are listed under the AnagraficaLeads card and saved one by
            // one on the AnagraficaClienti card of the new id. Each keeps its primary flag, and
            // the file name is rebuilt from name and extension.
            var allegati = dmsEngine.ReadAttachmentList("AnagraficaLeads", idAnagraficaLead.ToString());

            foreach (var allegato in allegati)
            {
                var file = dmsEngine.GetAttachment(allegato);

                dmsEngine.SaveCardAttachment("AnagraficaClienti", idAnagraficaCliente.ToString(), allegato.Name + "." + allegato.FileExtension, file, allegato.IsPrimary, FeAttachmentType.NotSet, false);
            }
        }

        protected virtual void CreaAnagraficaCliente(out AnagraficaClientiEngine clienteEngine, out AnagraficaClientiEntity clienteEntity)
        {
            clienteEngine = this.CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
            clienteEntity = clienteEngine.ExecuteRead<AnagraficaClientiEntity>();
        }

        protected virtual void ImportaAnagrafica(AnagraficaClientiEntity clienteEntity, AnagraficaEntity anagraficaDaImportareEntity, bool fromVerifica)
        {
            clienteEntity.ImportAnagrafica(anagraficaDaImportareEntity, fromVerifica);
            // WarningOff is set on the customer before it is checked and saved.
            clienteEntity.WarningOff = true;
        }

        protected virtual void AggiornaDataBase(DataDB db, int idAnagraficaLeads, int idAnagraficaCliente, string codConto)
        {
            //UPDATE TABELLE
            StringBuilder sb = new StringBuilder();
            // The lead's rows are deleted from CRMAnagraficheListini, CRMAnagraficaClienti and
            // CRMAnagrafiche in that order, all with the same @IdAnagrafica parameter set. The
            // linked records are moved afterwards.
            sb.AppendFormat($"DELETE FROM CRMAnagraficheListini WHERE IdAnagrafica = @IdAnagrafica ");

            var parms = new DataParameters();
            parms.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagraficaLeads));

            db.ExecuteCommand(sb.ToString(), parms);

            sb.Clear();
            sb.AppendFormat($"DELETE FROM CRMAnagraficaClienti WHERE IdAnagrafica = @IdAnagrafica ");

            db.ExecuteCommand(sb.ToString(), parms);

            sb.Clear();
            sb.AppendFormat($"DELETE FROM CRMAnagrafiche WHERE IdAnagrafica = @IdAnagrafica ");

            db.ExecuteCommand(sb.ToString(), parms);

            AggiornaDocumentiCollegati(db, idAnagraficaLeads, idAnagraficaCliente, codConto);
        }

        private void AggiornaDocumentiCollegati(DataDB db, int idAnagraficaLeads, int idAnagraficaCliente, string codConto)
        {
            var sb = new StringBuilder();
            var pars = new DataParameters();

            //update dei documenti collegati
            sb.AppendFormat($"UPDATE ATTDocTeste SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 ");

            // CodConto is set only for a non-blank account. The existing-customer path passes
            // string.Empty, so its documents keep their account.
            if (!string.IsNullOrWhiteSpace(codConto))
            {
                pars.Add(new DataParameter("@CodConto", DataType.String, codConto));
                sb.Append($", CodConto = @CodConto ");
            }

            sb.Append($"WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            pars.Add(new DataParameter("@IdAnagraficaLeads", DataType.Int, idAnagraficaLeads));
            pars.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagraficaCliente));

            db.ExecuteCommand(sb.ToString(), pars);

            sb.Clear();
            // The same parameter set, which may still hold @CodConto, is reused for the activity,
            // opportunity and quotation tables. Those updates change only the id and the type.
            sb.AppendFormat($"UPDATE CRMAttivita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            db.ExecuteCommand(sb.ToString(), pars);

            sb.Clear();
            sb.AppendFormat($"UPDATE CRMOpportunita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            db.ExecuteCommand(sb.ToString(), pars);

            //update dei preventivi
            sb.Clear();
            sb.AppendFormat($"UPDATE ANAPreventiviCommessa SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            db.ExecuteCommand(sb.ToString(), pars);
        }
    }
}
