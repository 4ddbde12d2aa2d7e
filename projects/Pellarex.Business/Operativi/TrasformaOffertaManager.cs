/*
 * Modal dialog that turns an offer into another document by means of a chosen transformation rule.
 * The rule browser only offers rules that match the offer's origin type, destination type and
 * offer property. Choosing a rule loads it through the command created in OnInit, so OnInit must
 * run before any data change. If the entity has no order class yet, choosing a rule also finds out
 * whether the destination order class uses manual numbering. That result, together with the rule's
 * NumeraDocumento flag, decides whether the document number can be edited. "Ok" sends the entity
 * to the server and stores the returned result in it.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Operativi
{
    public class TrasformaOffertaManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. OnAction uses it to run the server "Ok" action, and OnDataChanged
        /// uses its AlbeTor for the rule and order-class lookups.
        /// </summary>
        protected ModalCommand mServerCommand;
        public ControlDescriptor Descrizione { get; protected set; }
        public CodeControlDescriptor CriterioTrasformazione { get; protected set; }
        public ControlDescriptor NumeroDocumento { get; protected set; }

        public TrasformaOffertaEntity Entity { get { return (TrasformaOffertaEntity)mEntity; } }

        public TrasformaOffertaManager()
        {

        }
       
        public override void OnInit()
        {
            
            mServerCommand = CreateCommand<ModalCommand>();
            // The description is always shown as read-only. Only NumeroDocumento's editability
            // changes later.
            Descrizione.IsReadOnly = true;
            CriterioTrasformazione.ViewName = "CriteriTrasformazione";
            CriterioTrasformazione.BrowserFilter = CriterioTrasformazione_BrowserFilter;
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // NumeroDocumento is editable only when all of these hold: a rule code greater than
            // zero is set, its loaded rule object exists, the rule numbers documents, and the
            // order class uses manual numbering. Example: code 5, NumeraDocumento true,
            // NumerazioneClasseOrdineManuale false leaves the field read-only. Every other path
            // also locks it.
            if (Entity.CriterioTrasformazione > 0)
            {

                if (Entity.CriterioTrasfomazioneEDI != null)
                {
                    
                    if (Entity.CriterioTrasfomazioneEDI.NumeraDocumento)
                    {
                        if (Entity.NumerazioneClasseOrdineManuale)
                        {
                            NumeroDocumento.IsReadOnly = false;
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
                else
                { NumeroDocumento.IsReadOnly = true; }
                    
                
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
                // The server result is stored on the entity so the caller of the dialog can read
                // it.
                ResultEntity results = mServerCommand.ExecuteAction("Ok", Entity);
                Entity.Result = results;
               
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "CriterioTrasformazione")
            {
               var crt= Common.AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione);
                // An invalid lookup locks NumeroDocumento and leaves the previously stored rule
                // object on the entity unchanged.
                if (crt.IsValid)
                {
                    Entity.CriterioTrasfomazioneEDI = crt;

                    // Manual numbering is looked up only when no order class is set on the entity.
                    // If an order class is already present, or the property lookup is invalid,
                    // NumerazioneClasseOrdineManuale keeps its earlier value.
                    if (string.IsNullOrEmpty(Entity.ClasseOrdine))
                    {
                        var prodoc = Common.AlbeTorCommon.GetProprietaDocumentoOperativo(mServerCommand.AlbeTor, TipoFamigliaDocumento.DocumentoOrdine, Entity.CriterioTrasfomazioneEDI.ProprietaDestinazione);
                        if (prodoc.IsValid)
                        {
                            // The order class is read for the current application year, cast to
                            // short, and for the Controparte side. Its NumerazioneManuale flag is
                            // copied onto the entity.
                            var clsord = AlbeTorCommon.GetClasseOrdine(mServerCommand.AlbeTor, TipoControparte.Controparte, (short)UserContext.Current.DataApplicazione.Year, prodoc.ClasseOrdine);
                            Entity.NumerazioneClasseOrdineManuale = clsord.NumerazioneManuale;
                        }

                    }

                    // This repeats the same editability rule as OnDataLoaded, so the field state
                    // matches a new selection without reloading.
                    if (Entity.CriterioTrasfomazioneEDI != null)
                    {
                        if (Entity.CriterioTrasfomazioneEDI.NumeraDocumento)
                        {
                            if (Entity.NumerazioneClasseOrdineManuale)
                            {
                                NumeroDocumento.IsReadOnly = false;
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
                    else
                    { NumeroDocumento.IsReadOnly = true; }

                }
                else
                {
                    NumeroDocumento.IsReadOnly = true;
                }
            }
           
        }

        private void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            // All three filters use equality on the rule header table, so only rules with this
            // exact origin, destination and origin property are listed.
            arg.Filters.Add(new DataParameter("DocumentoOrigine", "TipoDocumentoOrigine", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoPartenza));
            arg.Filters.Add(new DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoDestinazione));
            arg.Filters.Add(new DataParameter("ProprietaOrigine", "ProprietaOrigine", "STDCriteriTrasformazioneTeste", DataType.String, Operator.Equal, Entity.ProprietaOfferta));
        }
    }
}
