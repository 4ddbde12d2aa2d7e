/*
 * Runs the definitive received credit-note card on the shared credit-note rules, supplying its row
 * type, report and properties view. Closing scadenze is refused with a message when the document
 * is under split payment; every other action goes to the base.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    public class NotaDiCreditoRicevutaManager : NotaDiCreditoRicevutaBaseManager
    {
        #region Protected Methods
        protected override RigaDocumentoAcquisto CreateRiga()
        {
            return new RigaDocumentoNotaDiCreditoRicevuta();
        }

        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaNoteAccreditoRicevute";
            }
        }

        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaNoteDiCreditoRicevute";
            }
        }
        protected override void OnAction(string action)
        {
            if (action == "ChiudiScadenze")
            {
                
                // Under split payment the action stops here and the base is never called, so no
                // scadenze are closed.
                if(((DocumentoAcquistoEntity)this.Entity).IsDocumentoSplitPayment)
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("Non è possibile chiudere le scadenze. Azienda Soggetta a Split Payment"));
                    return;
                }

                base.OnAction(action);
                return;
            }
            base.OnAction(action);
        }
        #endregion
        

        /// <summary>
        /// Typed accessor over mEntity; throws if the loaded entity is not a received credit note.
        /// </summary>
        public NotaDiCreditoRicevutaEntity Entity
        {
            get
            {
                return (NotaDiCreditoRicevutaEntity)mEntity;
            }
        }
    }
}
