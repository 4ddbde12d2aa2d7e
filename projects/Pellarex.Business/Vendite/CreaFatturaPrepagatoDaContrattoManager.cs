/*
 * Runs a modal dialog that gathers options for creating an invoice from a contract and sends them
 * to the server. OnInit creates the modal command and wires the property and VAT register lookups,
 * with registers limited to the application date's year. Choosing a document property fills the
 * VAT register from that property's settings. Toggling registration recomputes the document
 * operations and which flags stay editable. Ok submits the entity and stores the server's result
 * on it, while Cancel does nothing here.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class CreaFatturaPrepagatoDaContrattoManager : UIManagerBase
    {
        /// <summary>
        /// Used both to read document properties in OnDataChanged and to run the Ok action.
        /// </summary>
        protected ModalCommand mServerCommand;
        public CodeControlDescriptor Proprieta { get; protected set; }
        public CodeControlDescriptor SezionaleIva { get; protected set; }
        public ControlDescriptor NumeraDocumento { get; protected set; }
        public ControlDescriptor RegistraDocumento { get; protected set; }

        public new CreaFatturaPrepagatoDaContrattoEntity Entity => (CreaFatturaPrepagatoDaContrattoEntity)mEntity;


        public CreaFatturaPrepagatoDaContrattoManager() : base()
        {
          
        }

        public override void OnInit()
        {
            // Must be created first: the property lookup in OnDataChanged reads its AlbeTor.
            mServerCommand = CreateCommand<ModalCommand>();
            Proprieta.ViewName = "ProprietaFattureEmesse";
            SezionaleIva.ViewName = "SezionaliIvaAttivi";
            // The year filter is applied each time the register browser opens; see
            // SezionaleIva_BrowserFilter.
            SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Proprieta":
                    {
                        // A blank or whitespace property clears the register without asking the
                        // server.
                        if (!string.IsNullOrWhiteSpace(Entity.Proprieta))
                        {
                            ProprietaDocumentoVendita prop = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor ,Entity.Proprieta);
                            // An unknown code gives a property that is not valid, which also
                            // clears the register. So in every branch the register follows the
                            // current property, and no value is left over from an earlier choice.
                            if (prop.IsValid)
                            {
                                Entity.SezionaleIva = prop.SezionaleIva;
                            }
                            else
                            {
                                Entity.SezionaleIva = string.Empty;
                            }
                        }
                        else
                        {
                            Entity.SezionaleIva = string.Empty;
                        }

                        break;
                    }
                case "RegistraDocumento":
                    {
                        // Operations are recomputed from the current flags. The result is written
                        // back before ImpostaReadOnlyValue runs, because that method reads the
                        // ReadOnlyValues filled here. Only a RegistraDocumento change triggers
                        // this; a NumeraDocumento change does not.
                        Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.ProprietaDocumentiDiVendita);
                        Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                        ImpostaReadOnlyValue();
                        break;
                    }
                default: break;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    {
                        // The whole entity is sent under the "Ok" action. The result is kept on
                        // the entity instead of being returned.
                        ResultEntity result = mServerCommand.ExecuteAction("Ok", Entity);
                        Entity.Result = result;
                        break;
                    }
                case "Cancel":
                    {
                        // Cancel makes no server call and changes nothing.
                        break;
                    }
                default: break;
            }
        }

        /// <summary>
        /// Lists only registers whose Anno equals the year of the application date, read at the
        /// moment the browser opens.
        /// </summary>
        void SezionaleIva_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, EstroAF.UserContext.Current.DataApplicazione.Year));            
        }

        /// <summary>
        /// Every status flag is false and FromPickingFatturazione is true. Only NumeraDocumento and
        /// RegistraDocumento are taken from the entity.
        /// </summary>
        private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity result =  new OperazioniDocumentiParamEntity
            {
                TipoDocumento = TipologiaDocumento.FatturaEmessa,
                DocumentoEmesso = false,
                DocumentoRegistrato = false,
                DocumentoRegistratoMagazzino = false,
                DocumentoStampato = false,
                AggiornaValoriMagazzino = false,
                NumeraDocumento = Entity.NumeraDocumento,
                RegistraDocumento = Entity.RegistraDocumento,
                FromPickingFatturazione = true,
                FromOperazioniDifferite = false
            };

            return result;
        }

        /// <summary>
        /// Both controls are made editable first, so a flag dropped from ReadOnlyValues is unlocked
        /// again. Then each listed name locks its control. Other names are ignored, and duplicates
        /// do no harm.
        /// </summary>
        private void ImpostaReadOnlyValue()
        {
            RegistraDocumento.IsReadOnly = false;
            NumeraDocumento.IsReadOnly = false;

            foreach (string a in Entity.OperazioniDocumenti.ReadOnlyValues)
            {
                switch (a)
                {
                    case "RegistraDocumento": { RegistraDocumento.IsReadOnly = true; break; }
                    case "NumeraDocumento":  { NumeraDocumento.IsReadOnly = true; break; }
                }
            }
        }
    }
}
