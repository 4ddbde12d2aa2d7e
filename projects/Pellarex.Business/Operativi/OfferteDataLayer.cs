/*
 * Converts a lead record into a client record. TrasformaLeadsInCliente first calls
 * VerificaPresenzaAnagrafica, which looks up existing records by VAT number and then by fiscal
 * code. That lookup leaves the match's id and type in two fields that the conversion reads next,
 * so the two methods share state and must run in that order. If a client already exists, the lead
 * is only deleted. Otherwise a client card is filled from the matched record, checked, and saved
 * after EliminaLead removes the lead's rows. CopiaAllegatiLeads is separate and copies DMS
 * attachments from the lead card to the client card.
 */
using System;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Anagrafiche;
using Pellarex.Operativi;


namespace Pellarex.Operativi
{
	public class OfferteDataLayer : DataLayerBase
	{

        //Identificatori anagrafica da importare
        private int mIdAnagraficaDaImportare;
        /// <summary>
        /// Both fields are written only through the out parameters of EsisteAnagrafica. Because out
        /// parameters must be assigned, a lookup that finds no client still overwrites them.
        /// </summary>
        private TipoAnagrafica mTipoAnagraficaDaImportare;

		protected OfferteDataLayer(string itemName) : base(itemName)
		{
			
		}
        /// <summary>
        /// Returns true only when the match is a Cliente. The VAT number is tried first; if it
        /// matches a non-client, the fiscal-code lookup runs and overwrites the fields. Example:
        /// the VAT number finds a Fornitore and the fiscal code is blank, so the method returns
        /// false with the Fornitore's id and type still stored, and TrasformaLeadsInCliente then
        /// imports from that supplier.
        /// </summary>
        private bool VerificaPresenzaAnagrafica(int idAnagrafica, bool abilitaGestioneDateValidita, DateTime dataControllo)
        {
            AnagraficaLeads leads = AlbeTorCommon.GetAnagraficaLeads(this.AlbeTor, idAnagrafica);

            AnagraficheDataLayer dl = this.CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

            //Verifico la presenza di un'anagrafica in funzione di partita IVA
            if (!String.IsNullOrWhiteSpace(leads.PartitaIva))
            {
                if (
                    dl.EsisteAnagrafica("PartitaIva", leads.PartitaIva, out mIdAnagraficaDaImportare, out mTipoAnagraficaDaImportare, abilitaGestioneDateValidita, dataControllo) &&
                    mTipoAnagraficaDaImportare == TipoAnagrafica.Cliente
                    )
                    return true;
            }

            //Verifico la presenza di un'anagrafica in funzione del codice fiscale
            if (!String.IsNullOrWhiteSpace(leads.CodiceFiscale))
            {
                if (
                    dl.EsisteAnagrafica("CodiceFiscale", leads.CodiceFiscale, out mIdAnagraficaDaImportare, out mTipoAnagraficaDaImportare, abilitaGestioneDateValidita, dataControllo) &&
                    mTipoAnagraficaDaImportare == TipoAnagrafica.Cliente
                    )
                    return true;
            }

            return false;
        }



		/// <summary>
		/// With soloControlli true, the lookups and the integrity check still run, but nothing is
		/// deleted or updated. It returns the existing client's id when one is found, the lead id
		/// when the check reports errors, and otherwise the IdAnagrafica of the filled card.
		/// </summary>
		public int TrasformaLeadsInCliente(DataDB db, ResultEntity result, int idAnagrafica, bool soloControlli, bool abilitaGestioneDateValidita, DateTime dataControllo)
        {
            //Verifico se l'anagrafica è già presente. Definisce anche i valori
            //della propietà tipoAnagraficaDaImportare e idAnagraficaDaImportare
            if (VerificaPresenzaAnagrafica(idAnagrafica, abilitaGestioneDateValidita, dataControllo))
            {
                if (!soloControlli)
                {
                    //Elimino il lead
                    EliminaLead(db, idAnagrafica);
                }

                //Esco e ritorno l'idenficiativo dell'anagrafica gia presente in archivio
                return this.mIdAnagraficaDaImportare;
            }

            //Imposto l'engine e leggo la card dell'anagrafica
            AnagraficaClientiEngine engine = this.CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
            // Read without an id; ExecuteCheckEntity and ExecuteUpdate are later called on this
            // same engine.
            AnagraficaClientiEntity clienteDefinitivo = engine.ExecuteRead<AnagraficaClientiEntity>();

            AnagraficaEntity anagraficaDaImportare = null;

            bool escludiDatiListino = false;


            // The source is chosen by the type the lookup left. A Lead is read by the id passed
            // in, and Agente, Vettore and Fornitore are read by the matched id.
            if (this.mTipoAnagraficaDaImportare == TipoAnagrafica.Lead)
            {
                anagraficaDaImportare = this.CreateEngine<AnagraficaLeadsEngine>("AnagraficaLeads").ExecuteRead<AnagraficaLeadsEntity>(idAnagrafica);
            }
            else if (this.mTipoAnagraficaDaImportare == TipoAnagrafica.Agente)
            {
                anagraficaDaImportare = this.CreateEngine<AnagraficaAgentiEngine>("AnagraficaAgenti").ExecuteRead<AnagraficaAgentiEntity>(this.mIdAnagraficaDaImportare);
            }
            else if (this.mTipoAnagraficaDaImportare == TipoAnagrafica.Vettore)
            {
                anagraficaDaImportare = this.CreateEngine<AnagraficaVettoriEngine>("AnagraficaVettori").ExecuteRead<AnagraficaVettoriEntity>(this.mIdAnagraficaDaImportare);
            }
            else if (this.mTipoAnagraficaDaImportare == TipoAnagrafica.Fornitore)
            {
                anagraficaDaImportare = this.CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori").ExecuteRead<AnagraficaFornitoriEntity>(this.mIdAnagraficaDaImportare);
            }

            // escludiDatiListino is false, so price-list data is not excluded from the import.
            clienteDefinitivo.ImportAnagrafica(anagraficaDaImportare, escludiDatiListino);

            //Imposto l'engine per eseguire i controlli di integrità
            clienteDefinitivo.WarningOff = true;
            MessageList messageList = engine.ExecuteCheckEntity();

            //Verifico la presenza dei controlli di integrità
            if (messageList.HasErrors)
            {
                //Invio le segnalazioni al livello superiore
                MessageList messageForResult = new MessageList();
                foreach (MessageItem operatoreMessage in messageList)
                {
                    // Each message is rebuilt from its text and type, with -1 as the second
                    // argument.
                    messageForResult.Add(new MessageItem(operatoreMessage.Text, -1, operatoreMessage.Type));
                }
                result.MessageList.AddRange(messageForResult);

                //Esce e ritorna l'identificativo del lead
                return idAnagrafica;
            }
            else
            {
                // The lead is deleted before the client is updated, and both use the same db.
                if (!soloControlli)
                {
                    //Elimino il lead
                    EliminaLead(db, idAnagrafica);

                    //Eseguo l'update dell'anagrafica
                    engine.ExecuteUpdate(db);
                }


                //Ho eseguito l'update anagrafica, esco e ritorno
                //l'identificativo dell'anagrafica caricata in memoria
                return clienteDefinitivo.IdAnagrafica;
            }

        }

        /// <summary>
        /// Deletes the lead's rows from CRMAnagraficheListini and CRMAnagraficaClienti, then the
        /// CRMAnagrafiche row last. One parameter collection is reused for all three commands.
        /// </summary>
        private void EliminaLead(DataDB db, int idAnagraficaLead)
        {

            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendFormat("DELETE FROM CRMAnagraficheListini WHERE IdAnagrafica = @IdAnagrafica ");
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagraficaLead));
            db.ExecuteCommand(sqlCommand.ToString(), parameters);

            sqlCommand.Clear();
            sqlCommand.AppendFormat("DELETE FROM CRMAnagraficaClienti WHERE IdAnagrafica = @IdAnagrafica ");
            db.ExecuteCommand(sqlCommand.ToString(), parameters);

            sqlCommand.Clear();
            sqlCommand.AppendFormat("DELETE FROM CRMAnagrafiche WHERE IdAnagrafica = @IdAnagrafica ");
            db.ExecuteCommand(sqlCommand.ToString(), parameters);
        }
        /// <summary>
        /// Runs only when the DMS is active. Each lead attachment is saved on the client card as
        /// name plus "." plus extension, keeping its primary flag. The lead's own attachments are
        /// left in place.
        /// </summary>
        public void CopiaAllegatiLeads(int idAnagraficaLead, int idAnagraficaCliente)
        {
            if (UtilityGestionale.DMSIsActive())
            {
                DMSEngine engine = new DMSEngine();

                foreach (DMSDocInfo info in engine.ReadAttachmentList("AnagraficaLeads", idAnagraficaLead.ToString()))
                {
                    byte[] currentAttachment = engine.GetAttachment(info);

                    engine.SaveCardAttachment(
                        "AnagraficaClienti",
                        idAnagraficaCliente.ToString(),
                        info.Name + "." + info.FileExtension,
                        currentAttachment,
                        info.IsPrimary,
                        FeAttachmentType.NotSet,
						false);
                }
            }
        }

    }
}
