/*
 * Drives the card for an issued sales invoice on top of FatturaEmessaBaseManager and supplies its
 * print report, document-properties view and row type. It also adds an action that turns the
 * invoice into a credit note. That action is offered only for a saved, open, numbered invoice with
 * no rows already being transformed. Running it opens a server-prepared modal and closes the
 * invoice when the modal reports success.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using Pellarex.Analitica;
using Pellarex.Fido;

namespace Pellarex.Vendite
{
    public class FatturaEmessaManager : FatturaEmessaBaseManager
    {
        #region CardView
        public FatturaEmessaEntity Entity
        {
            get { return (FatturaEmessaEntity)mEntity; }
        }

        protected override string GetItemNameStampa
        {
            get { return "RptStampaFattureEmesse"; }
        }

        protected override String GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaFattureEmesse";
            }
        }

        #endregion

        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoFatturaEmessa();
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "TrasformazioneFatturaEmessainNotaCreditoEmessa":

                    // Any one of these blocks the transformation: the card is being inserted or
                    // edited (EntityState not None), the invoice is not open, it has no number
                    // yet, or at least one row is already flagged InTrasformazione.
                    if (this.Entity.EntityState != CardEntityState.None ||
                        this.Entity.StatoChiusura != StatoChiusuraDocumento.Aperto ||
                        !this.Entity.NumerazioneGiaAssegnata ||
                        this.Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.InTrasformazione).Count() > 0)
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
            // The base handler runs first for every action, including ones this switch ignores.
            base.OnAction(action);

            switch (action)
            {
                case "TrasformazioneFatturaEmessainNotaCreditoEmessa":
                    GenericParamEntity filter = new GenericParamEntity();
                    filter.Parameters.Add(new DataParameter("ProprietaDocumento", DataType.String, this.Entity.CodiceProprieta));
                    // The parameter entity is fetched from the server using the invoice's property
                    // code; the source document id is set afterwards so the modal knows which
                    // invoice to convert.
                    TrasformazioneDocumentiEntity par = this.mServerCommand.GetEntity<TrasformazioneDocumentiEntity>("TrasformazioneFatturaEmessainNotaCreditoEmessa", filter);
                    par.IdDocumentoOrigine = this.Entity.IdDocumento;
                    var trasformaResult = this.ClientCommand.ShowModal<ResultEntity>("TrasformazioneFatturaEmessainNotaCreditoEmessa", par);
                    // Only a non-null result carrying info messages counts as success; then the
                    // invoice is marked closed in memory and the messages are shown, otherwise
                    // nothing changes.
                    if (trasformaResult != null && trasformaResult.MessageList.HasInfos)
                    {
                        this.Entity.StatoChiusura = Enum.StatoChiusuraDocumento.Chiuso;
                        this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), trasformaResult.MessageList);
                    }
                    break;
            }
        }

        protected override void ImpostaDocumentoInModifica()
        {
            base.ImpostaDocumentoInModifica();

            // If any fulfilment detail links to an accompanying invoice, the Accompagnatoria
            // option is locked.
            if (this.Entity.DettaglioEvasione.Where<RigaDettaglioEvasioneCommon>(a => a.TipoDocumentoCollegato == TipologiaDocumento.FatturaAccompagnatoria).Count() > 0)
                this.OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
        }


    }
}
