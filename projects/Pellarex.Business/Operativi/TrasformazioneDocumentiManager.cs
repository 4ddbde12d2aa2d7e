/*
 * Modal dialog for turning one document into another with a chosen transformation rule. Its rule
 * browser is filtered by origin type, destination type and the origin document's property. Unlike
 * the offer dialog, whether the document number can be edited depends on the origin document type
 * and not on order-class numbering. The same editability rule is checked on load and after a new
 * rule is picked. "Ok" runs the server action and stores its result on the entity.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Pellarex.Operativi
{
    public class TrasformazioneDocumentiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public ControlDescriptor Descrizione { get; protected set; }
        public CodeControlDescriptor CriterioTrasformazione { get; protected set; }
        public ControlDescriptor NumeroDocumento { get; protected set; }

        

        public TrasformazioneDocumentiEntity Entity { get { return (TrasformazioneDocumentiEntity)mEntity; } }

        public TrasformazioneDocumentiManager()
        {

        }

        /// <summary>
        /// The command is created here because OnDataChanged reads its AlbeTor to load the
        /// chosen rule.
        /// </summary>
        public override void OnInit()
        {
            
            mServerCommand = CreateCommand<ModalCommand>();
            Descrizione.IsReadOnly = true;
            CriterioTrasformazione.ViewName = "CriteriTrasformazione";
            CriterioTrasformazione.BrowserFilter = CriterioTrasformazione_BrowserFilter;
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // NumeroDocumento is editable only when all of these hold: a rule code greater than
            // zero is set, the origin is an issued credit note, a debit note or an issued invoice,
            // the loaded rule object exists, and that rule numbers documents. Any other origin
            // type, such as an order, keeps the field read-only whatever the rule says.
            if (Entity.CriterioTrasformazione > 0)
            {
                if (Entity.TipoDocumentoPartenza == TipologiaDocumento.NotaDiCreditoEmessa
                    || Entity.TipoDocumentoPartenza == TipologiaDocumento.NotaDiDebito
                    || Entity.TipoDocumentoPartenza == TipologiaDocumento.FatturaEmessa)
                {
                    if (Entity.CriterioTrasfomazioneEDI != null)
                    {
                        if (Entity.CriterioTrasfomazioneEDI.NumeraDocumento)
                        {
                            NumeroDocumento.IsReadOnly = false;
                        }
                        else
                        {
                            NumeroDocumento.IsReadOnly = true;
                        }
                    }
                    else
                    { NumeroDocumento.IsReadOnly = true; }
                }
                else
                {
                    NumeroDocumento.IsReadOnly = true;
                }
            }
            else
            {
                NumeroDocumento.IsReadOnly = true;
            }


        }

        protected override void OnAction(string action)
        {
           
            if (action == "Ok")
            {
                // The result of the server's "Ok" action is put on the entity so the code that
                // opened the dialog can read it.
                ResultEntity results = mServerCommand.ExecuteAction("Ok", Entity);
                Entity.Result = results;
               
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "CriterioTrasformazione")
            {
               // The rule is fetched again on every selection through the command's AlbeTor. When
               // the lookup is invalid, NumeroDocumento is locked and the earlier rule object
               // stays on the entity.
               var crt= Common.AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione);
                if (crt.IsValid)
                {
                    Entity.CriterioTrasfomazioneEDI = crt;

                    // The same origin-type test as OnDataLoaded. Keep the two lists identical, or
                    // the field state will differ between opening the dialog and changing the
                    // rule.
                    if (Entity.TipoDocumentoPartenza == TipologiaDocumento.NotaDiCreditoEmessa
                        || Entity.TipoDocumentoPartenza == TipologiaDocumento.NotaDiDebito
                        || Entity.TipoDocumentoPartenza == TipologiaDocumento.FatturaEmessa)
                    {
                        if (Entity.CriterioTrasfomazioneEDI != null)
                        {
                            if (Entity.CriterioTrasfomazioneEDI.NumeraDocumento)
                            {
                                NumeroDocumento.IsReadOnly = false;
                            }
                            else
                            {
                                NumeroDocumento.IsReadOnly = true;
                            }
                        }
                        else
                        { NumeroDocumento.IsReadOnly = true; }
                    }
                    else
                    {
                        NumeroDocumento.IsReadOnly = true;
                    }
                }
                else
                {
                    NumeroDocumento.IsReadOnly = true;
                }
            }
            
        }

        private void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            // This matches the offer dialog's filter except for the third value. Here the origin
            // property comes from ProprietaDocumentoOrigine.
            arg.Filters.Add(new DataParameter("DocumentoOrigine", "TipoDocumentoOrigine", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoPartenza));
            arg.Filters.Add(new DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoDestinazione));
            arg.Filters.Add(new DataParameter("ProprietaOrigine", "ProprietaOrigine", "STDCriteriTrasformazioneTeste", DataType.String, Operator.Equal, Entity.ProprietaDocumentoOrigine));
        }


    }
}
