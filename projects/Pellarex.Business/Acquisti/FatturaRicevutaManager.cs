/*
 * Manages the definitive received-invoice card on top of the shared invoice rules. It supplies the
 * row type, print report and properties view, and exposes the entity with its concrete type. It
 * also adds the action that turns the invoice into a received credit note and closes it on
 * success. Deleting note rows tied to subcontractor DDTs is blocked, and Accompagnatoria is locked
 * when editing a document with DDT links.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Enum;
using System;
using System.Linq;

namespace Pellarex.Acquisti
{
    public class FatturaRicevutaManager : FatturaRicevutaBaseManager
    {
        #region Protected Methods
        /// <summary>
        /// Rows added to this card are invoice-specific purchase rows.
        /// </summary>
        protected override RigaDocumentoAcquisto CreateRiga()
        {
            return new RigaDocumentoFatturaRicevuta();
        }

        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaFattureRicevute";
            }
        }

        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaFattureRicevute";
            }
        }
        #endregion
        

        /// <summary>
        /// Hides the inherited Entity with a typed cast of mEntity; the cast fails if the loaded
        /// entity is of another type.
        /// </summary>
        public FatturaRicevutaEntity Entity
        {
            get
            {
                return (FatturaRicevutaEntity)mEntity;
            }
        }
    
        #region Public Methods
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "TrasformazioneFatturaRicevutainNotaCreditoRicevuta":
                    // The conversion is refused while unsaved changes exist, when the document is
                    // not open, before it has a number, or when any row is already being
                    // converted.
                    if (this.Entity.EntityState != CardEntityState.None || this.Entity.StatoChiusura != StatoChiusuraDocumento.Aperto || !Entity.NumerazioneGiaAssegnata ||
                        (Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.InTrasformazione).Count() > 0))
                    {
                        return false;
                    }
                    return true;
                default:
                    return base.OnAllowAction(action);
            }
        }
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "TrasformazioneFatturaRicevutainNotaCreditoRicevuta":
                    // The conversion entity is fetched with the invoice's property code and given
                    // this document's id before the modal opens.
                    GenericParamEntity openParams = new GenericParamEntity();
                    openParams.Parameters.Add(new DataParameter("ProprietaDocumento", DataType.String, Entity.CodiceProprieta));
                    var entity = mServerCommand.GetEntity<TrasformazioneDocumentiEntity>("TrasformazioneFatturaRicevutainNotaCreditoRicevuta", openParams);
                    entity.IdDocumentoOrigine = Entity.IdDocumento;
                    var result = ClientCommand.ShowModal<ResultEntity>("TrasformazioneFatturaRicevutainNotaCreditoRicevuta", entity);
                    // The invoice is marked closed only when the modal returns a result with info
                    // messages; a cancelled modal (null) leaves it open.
                    if (result != null && result.MessageList.HasInfos)
                    {
                        Entity.StatoChiusura = StatoChiusuraDocumento.Chiuso;
                        ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
                    }
                    break;
            }
        }

        protected override void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
        {
            base.RigheDocumento_BeforeDelete(arg);
            // Note rows whose description starts with the 7-character marker "Rif. PF" are the
            // candidates; the length check keeps Substring from failing on shorter text.
            var riga = arg.CurrentItem as RigaDocumentoOperativo;
            //*** Verfica da non cancellare le righe associate a Lavorazioni Esterne
            if (riga.Descrizione != null && riga.Descrizione.Length >= 7 && riga.TipoRiga == TipoRigaDocumento.Nota)
            {
                if (riga.Descrizione.Substring(0, 7) ==  "Rif. PF") 
                {
                    // The marker row is protected only if its evasion detail links to a received
                    // DDT with a non-zero linked row id.
                    var rigabase = Entity.DettaglioEvasione.FirstOrDefault(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga);
                    if (rigabase != null && rigabase.TipoDocumentoCollegato == TipologiaDocumento.DDTRicevuto &&
                        rigabase.IdRigaDocumentoCollegato != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile cancellare la riga {0} perchè collegata ad un DDT Ricevuto proveniente da Terzista.  ", riga.NumeroRiga.ToString());
                    }
                }             
            }
        }

        /// <summary>
        /// When editing an existing invoice that already has received-DDT links, the accompanying
        /// flag is locked so it cannot be changed.
        /// </summary>
        protected override void ImpostaDocumentoInModifica()
        {
            base.ImpostaDocumentoInModifica();
            if (this.Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == TipologiaDocumento.DDTRicevuto).Count() > 0)
            {
                OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
            }
        }
        #endregion

    }
}
