/*
 * Converts a CRM opportunity into a sales offer through a modal dialog. Read fills the dialog
 * entity from the caller's parameters, may override the pipeline stage from the CRM settings, and
 * keeps an offer class only if it has valid numbering. The "Ok" action rebuilds the opportunity's
 * header and lines as a new offer, checks it and saves it. After a successful save the opportunity
 * is updated with the chosen pipeline, stage and closure state; if the offer is not validated, its
 * check messages are returned instead as an error grid. The dialog entity in mEntity is shared by
 * every step, so Read must run before Action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    public class TrasformaOpportunitaEngine : ModalEngineBase
    {
        #region Costruttore

        protected TrasformaOpportunitaEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Typed view of mEntity; it is null if mEntity holds another type, so it is only usable
        /// after Read has assigned it.
        /// </summary>
        protected TrasformaOpportunitaEntity Entity => mEntity as TrasformaOpportunitaEntity;
        #endregion

        #region Override

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Only the "Ok" action does any work; any other action name returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();

            if (actionName == "Ok")
                EseguiTrasformazioneOpportunita(result);

            return result;
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // The "as" cast gives null for any other parameter type, and then the next assignment
            // throws.
            TrasformaOpportunitaParamEntity pParam = param as TrasformaOpportunitaParamEntity;

            Entity.IdOpportunita = pParam.IdOpportunita;
            Entity.IdPipeline = pParam.IdPipeline;
            Entity.IdStatoOpportunita = pParam.IdStatoOpportunita;
            Entity.StatoChiusura = pParam.StatoChiusura;

            ParametriCRM parametriCrm = AlbeTorCommon.GetParametriCRM(AlbeTor);

            // The CRM settings override the caller's stage only when the pipeline is the
            // configured one and a stage is configured. The closure state then follows that
            // stage's ChiudiOpportunita flag. For example, if the configured stage has the flag
            // set, StatoChiusura becomes Chiusa whatever the caller passed.
            if (Entity.IdPipeline == parametriCrm.IdPipeline && parametriCrm.IdStatoOpportunita != 0)
            {
                Entity.IdStatoOpportunita = parametriCrm.IdStatoOpportunita;

                if (AlbeTorCRM.GetStatoOpportunita(AlbeTor, (int)Entity.IdStatoOpportunita).ChiudiOpportunita)
                    Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Chiusa;
                else
                    Entity.StatoChiusura = StatoChiusuraAttivitaOpportunita.Aperta;
            }

            // The offer class comes from the property code and is kept only if a valid numbering
            // exists for it on the application date. Otherwise ClasseOfferta keeps whatever
            // base.Read produced.
            string classeOfferta = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, pParam.CodiceProprieta).ClasseOfferta;
            if (AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.Documento, UserContext.Current.DataApplicazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, classeOfferta).IsValid)
                Entity.ClasseOfferta = classeOfferta;

            // A fresh list is needed because PopolaGrigliaMessaggiDiErrore clears it and adds rows
            // to it.
            Entity.RigheErrore = new ObservableList<RigaErrore>();

            return mEntity;
        }

        #endregion

        private void EseguiTrasformazioneOpportunita(ResultEntity result)
        {
            // The opportunity is read fresh by id, so the offer reflects its saved data rather
            // than anything held by the dialog.
            OpportunitaEntity opportunitaEntity = CreateEngine<OpportunitaEngine>("Opportunita").ExecuteRead<OpportunitaEntity>(Entity.IdOpportunita);

            DocumentoVenditaEngine documentoVenditaEngine = CreateEngine<DocumentoVenditaEngine>("OfferteVendita");
            OffertaDiVenditaEntity offertaEntity = documentoVenditaEngine.ExecuteRead<OffertaDiVenditaEntity>();

            offertaEntity.IdOpportunita = opportunitaEntity.IdOpportunita;
            offertaEntity.CodiceProprieta = opportunitaEntity.CodiceProprieta;
            // The property lookup uses CodiceProprieta, so the code must be assigned before
            // SetProprieta.
            offertaEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, offertaEntity.CodiceProprieta), true);

            offertaEntity.TipologiaAnagrafica = (TipoAnagrafica)opportunitaEntity.TipoAnagrafica;
            offertaEntity.IdAnagrafica = opportunitaEntity.IdAnagrafica;
            // The counterparty is resolved from the offer itself, so TipologiaAnagrafica and
            // IdAnagrafica must already be set.
            offertaEntity.SetControparte(AlbeTorVendite.GetControparteResult(AlbeTor, offertaEntity), true);
            offertaEntity.Agente = opportunitaEntity.IdAgente;
            offertaEntity.Divisa = opportunitaEntity.Divisa;
            // The exchange rate depends on the currency and the registration date, so Divisa is
            // assigned first.
            Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, offertaEntity.Divisa, offertaEntity.DataRegistrazione);
            offertaEntity.SetCambio(cambio, true);

            offertaEntity.ClasseOfferta = Entity.ClasseOfferta;
            // Numbering uses the class just copied from the dialog and the offer's registration
            // date, not the application date that Read used.
            offertaEntity.SetNumerazioneDocumento(AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.Documento, offertaEntity.DataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, offertaEntity.ClasseOfferta), true, false);
            offertaEntity.OpzioniDocumento.NumeraDocumento = Entity.NumeraDocumento;

            offertaEntity.CodaDocumento.NoteTesta = opportunitaEntity.Note;
            // The reference note is added before the copied lines, so it comes first in the row
            // collection.
            InserisciRigaNotaInOfferta(offertaEntity, opportunitaEntity.Descrizione);

            // Only lines with RigaCollegata equal to 0 are copied. Lines linked to another line
            // are skipped.
            foreach (var rigaOpportunita in opportunitaEntity.RigheOpportunita.Where(a => a.RigaCollegata == 0))
            {
                var rigaOfferta = (RigaDocumentoOfferteDiVendita)offertaEntity.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().CreateRow();
                offertaEntity.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().Add(rigaOfferta);

                // Identity, numbering and state fields are excluded so that the new offer row
                // keeps its own values.
                EntityMapper.Copy(rigaOpportunita, rigaOfferta, GetListCampiDaEscludere());

                rigaOfferta.Causale1 = offertaEntity.CausaleMagazzino;
                rigaOfferta.Deposito1 = offertaEntity.Deposito;
                // The row result is recomputed against the offer, using the stock movement reason
                // and warehouse set above. SetRigaDocumento applies it over the copied values.
                RigaDocumentoVenditaResult rigaDocumentoResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, rigaOfferta, offertaEntity, true);
                offertaEntity.SetRigaDocumento(rigaOfferta, rigaDocumentoResult);
                // If the recomputed row lost its price list but the source had a price and a first
                // discount, the source list is restored. For example, ValoreUnitario 100, Sconto1
                // 10 and IdListino 0 take TipoListino and IdListino from the opportunity line.
                if (rigaOpportunita.ValoreUnitario != 0 && rigaOpportunita.Sconto1 != 0 && rigaOfferta.IdListino == 0)
                {
                    rigaOfferta.TipoListino = rigaOpportunita.TipoListino;
                    rigaOfferta.IdListino = rigaOpportunita.IdListino;
                }
            }

            // Warnings stay enabled for the check only when the dialog marks them as blocking.
            offertaEntity.WarningOff = !Entity.WarningBloccanti;
            MessageList error = documentoVenditaEngine.ExecuteCheckEntity();
            if (offertaEntity.IsValidated)
            {
                documentoVenditaEngine.ExecuteUpdate();
                result.MessageList.Add(new MessageItem("Opportunita trasformata in Offerta di Vendita con successo", -1, MessageType.Info));
                
                // The opportunity is touched only after the offer has been saved.
                AggiornaOpportunita(result);
            }
            else 
                PopolaGrigliaMessaggiDiErrore(result, error);
        }

        private void AggiornaOpportunita(ResultEntity result)
        {
            OpportunitaEngine opportunitaEngine = CreateEngine<OpportunitaEngine>("Opportunita");
            OpportunitaEntity opportunitaEntity = opportunitaEngine.ExecuteRead<OpportunitaEntity>(Entity.IdOpportunita, false);

            opportunitaEntity.IdPipeline = Entity.IdPipeline;
            opportunitaEntity.IdStatoOpportunita = Entity.IdStatoOpportunita;
            opportunitaEntity.StatoChiusura = Entity.StatoChiusura;
            // Marks the opportunity as Modified so that ExecuteUpdate writes it as a change.
            opportunitaEntity.EntityState = CardEntityState.Modified;

            StatoOpportunita statoOpportunita = AlbeTorCRM.GetStatoOpportunita(AlbeTor, (int)opportunitaEntity.IdStatoOpportunita);

            // Closing stamps the application date and takes the success flag from the stage. It
            // copies the revenue into the actual revenue only when the stage asks for it.
            if (opportunitaEntity.StatoChiusura == StatoChiusuraAttivitaOpportunita.Chiusa)
            {
                opportunitaEntity.DataChiusura = UserContext.Current.DataApplicazione.Date;
                opportunitaEntity.ChiusaConSuccesso = statoOpportunita.ChiusaConSuccesso;

                if (statoOpportunita.AggiornaRicavoEffettivo)
                    opportunitaEntity.RicavoEffettivo = opportunitaEntity.Ricavo;
            }
            else
            {
                // A reopened opportunity gets an empty closing date and a cleared success flag.
                opportunitaEntity.DataChiusura = DBHelper.NullDateValue;
                opportunitaEntity.ChiusaConSuccesso = false;
            }
            // Warnings are switched off here regardless of WarningBloccanti.
            opportunitaEntity.WarningOff = true;
            opportunitaEngine.ExecuteCheckEntity();

            // If this check fails, no values are added to result.Data. The offer stays saved and
            // the success message remains.
            if (opportunitaEntity.IsValidated)
            {
                opportunitaEngine.ExecuteUpdate();

                // Returns the applied values under their property names so that the caller can
                // refresh its view.
                result.Data.Add(nameof(TrasformaOpportunitaEntity.IdPipeline), Entity.IdPipeline);
                result.Data.Add(nameof(TrasformaOpportunitaEntity.IdStatoOpportunita), Entity.IdStatoOpportunita);
                result.Data.Add(nameof(TrasformaOpportunitaEntity.StatoChiusura), (int)Entity.StatoChiusura);
                result.Data.Add(nameof(OpportunitaEntity.RicavoEffettivo), opportunitaEntity.RicavoEffettivo);
                result.Data.Add(nameof(OpportunitaEntity.ChiusaConSuccesso), opportunitaEntity.ChiusaConSuccesso);
            }
        }

        /// <summary>
        /// Shows a single summary error in the message list and puts each check message, with its
        /// type and text, in the grid.
        /// </summary>
        private void PopolaGrigliaMessaggiDiErrore(ResultEntity result, MessageList messages)
        {
            MessageList warningMessagesList = new MessageList();
            // Cleared so that pressing Ok again does not pile up rows from earlier attempts.
            Entity.RigheErrore.Clear();

            warningMessagesList.Add(new MessageItem("Sono presenti degli errori", -1, MessageType.Error));
            foreach (MessageItem messageItem in messages)
            {
                RigaErrore rigaErrore = Entity.RigheErrore.CreateRow();
                rigaErrore.TipoErrore = messageItem.Type;
                rigaErrore.Messaggio = messageItem.Text;
                Entity.RigheErrore.Add(rigaErrore);
            }
            result.Data.Add(nameof(TrasformaOpportunitaEntity.RigheErrore), Entity.RigheErrore);
            result.MessageList.AddRange(warningMessagesList);
        }

        /// <summary>
        /// Fields that EntityMapper.Copy must not carry from an opportunity line to an offer row.
        /// </summary>
        private List<string> GetListCampiDaEscludere()
        {
            return new List<string>
            {
                nameof(RigaOpportunita.IdOpportunita),
                nameof(RigaOpportunita.IdRiga),
                nameof(RigaOpportunita.NumeroRiga),
                nameof(RigaOpportunita.State)
            };
        }

        private void InserisciRigaNotaInOfferta(OffertaDiVenditaEntity offertaEntity, string descrizioneOpportunita)
        {
            var rigaNota = (RigaDocumentoOfferteDiVendita)offertaEntity.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().CreateRow();
            offertaEntity.GetRigheDocumento<RigaDocumentoOfferteDiVendita>().Add(rigaNota);
            // The note row is marked Added explicitly, since it has no source line.
            rigaNota.State = EntityState.Added;

            rigaNota.TipoRiga = TipoRigaDocumento.Nota;
            // A value of -1 keeps the note apart from unlinked lines, which use 0.
            rigaNota.RigaCollegata = -1;
            var textItem = new TextItem("Rif. Opportunità " + descrizioneOpportunita, -1);

            rigaNota.Descrizione = textItem.Text;
        }
    }
}
