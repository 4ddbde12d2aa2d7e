/*
 * Configures the sales document manager for delivery notes issued to a supplier. It points the
 * party, address and bank lookups at supplier views, supplies its own row type, and hides or locks
 * fields that do not apply. The base manager calls OnInit to wire the controls. It calls
 * OnDataLoaded after a load, which applies the visibility rules and locks the booklet code once
 * numbering exists. A change to Bollettario renumbers a document that is still being added. The
 * two import actions are gated by licence modules and by the chosen supplier.
 */
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Vendite
{
    public class DDTEmessoAFornitoreManager : DocumentoVenditaManager
    {
        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaDdtEmessiAFornitore";
            }
        }

        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaDdtEmessiaFornitore";
            }
        }

        protected override string GetViewNameAnagrafica
        {
            get
            {
                return "AnagraficaFornitori";
            }
        }

        /// <summary>
        /// Row factory used by the base manager, so the rows it creates are of the supplier-note
        /// row type.
        /// </summary>
        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoDDTEmessoAFornitore();
        }

        public new DDTEmessoAFornitoreEntity Entity
        {
            get
            {
                return ((DDTEmessoAFornitoreEntity)base.mEntity);
            }
        }

        public CodeControlDescriptor CodBollettario { get; protected set; }

        #region Events

        /// <summary>
        /// Limits the booklet lookup to one year: the document's registration year, or the
        /// application date's year when no entity is loaded.
        /// </summary>
        private void CodBollettario_BrowserFilter(BrowserFilterArg filters)
        {
            if (Entity != null)
            {
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
            }
            else
            {
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            }
        }

        /// <summary>
        /// Only documents still being added get a new number from the chosen booklet; a saved
        /// document keeps its number.
        /// </summary>
        private void OnDataChanged_CodBollettario()
        {
            if (Entity.EntityState == CardEntityState.Added)
                Entity.NumeroDocumento = GetNumeroDocumento();
        }

        #endregion

        #region ManagerBase
        public override void OnInit()
        {
            base.OnInit();
            CodBollettario.BrowserFilter = CodBollettario_BrowserFilter;
            CodBollettario.ViewName = "CodBollettariVendita";
            IdAnagrafica.ViewName = "AnagraficaFornitori";
            idIndirizzoFattura.ViewName = "AnagraficaIndirizziFornitori";
            IdIndirizzoMerce.ViewName = "AnagraficaIndirizziFornitori";
            IdBanca.ViewName = "BancheFornitori";
            ContoClienteFornitore.Description = "Conto Fornitore";
        }

        /// <summary>
        /// The booklet becomes read-only once numbering has been assigned, so a numbered note
        /// cannot be moved to another booklet.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaCampiDDTEmessoAFornitore();
            ImpostaVisibilitaColonneDDTEmessoAFornitore();
            CodBollettario.IsReadOnly = Entity.NumerazioneGiaAssegnata;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Bollettario")
            {
                OnDataChanged_CodBollettario();
            }
        }

        /// <summary>
        /// Requested operations: the note is numbered, but not registered in accounting and not
        /// printed. Warehouse movements are written only when RigheMagazzinoPresenti returns true,
        /// and stored warehouse values are not updated.
        /// </summary>
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity operazioniParamEntity = base.ImpostaOperazioniDocumentiParamEntity();

            operazioniParamEntity.NumeraDocumento = true;
            operazioniParamEntity.RegistraDocumento = false;
            operazioniParamEntity.StampaDocumento = false;
            operazioniParamEntity.RegistraMagazzino = RigheMagazzinoPresenti();
            operazioniParamEntity.AggiornaValoriMagazzino = false;

            return operazioniParamEntity;
        }

        /// <summary>
        /// After an Insert or Modify action, the bank, invoice address and priority are made
        /// read-only, on top of the base class handling.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            if (action == "Insert" || action == "Modify")
            {
                ImpostaAbilitazioneCampiDDTEmessoAFornitore();
            }
        }

        /// <summary>
        /// Both imports go through DocumentoVenditaManager.ApriImportatore. It shows a warning
        /// instead of opening the importer when DataDocumento is missing, or when DataIva is
        /// missing and IVA is not deferred.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
                    ApriImportatore("ImportatoreOrdLavorazioneDDTEmessoAFornitore", TipologiaDocumento.OrdineLavorazione, false);
                    break;
                case "ImportatoreOrdClienteDDTEmessoAFornitore":
                    base.ApriImportatore("ImportatoreOrdiniClienteDDTEmessoAFornitore", TipologiaDocumento.OrdineDaCliente, false);
                    break;
            }
        }

        /// <summary>
        /// For the customer-order import, an error on IdAnagrafica is added when no supplier is set
        /// (id 0). A null base result is replaced by an empty list so that the error can be added.
        /// Other actions return the base result unchanged.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "ImportatoreOrdClienteDDTEmessoAFornitore")
            {
                MessageList msgList = base.OnBeforeAction(action);

                if (msgList == null)
                    msgList = new MessageList();

                if (Entity.IdAnagrafica == 0)
                {
                    msgList.Add(new MessageItem("Impostare il fornitore", -1, "IdAnagrafica", MessageType.Error));
                }

                return msgList;
            }
            else
                return base.OnBeforeAction(action);
        }

        /// <summary>
        /// Every action first needs the base permission. The processing-order import also needs the
        /// Terzisti module and either no supplier yet (IdAnagrafica 0) or a supplier flagged
        /// Terzista. The customer-order import needs the OrdiniCliente module.
        /// MovimentoAnaliticoCom is allowed only when no evasion detail links to a processing
        /// order.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti) && (Entity.IdAnagrafica == 0 || Entity.Terzista);
                case "ImportatoreOrdClienteDDTEmessoAFornitore":
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente);
                case "MovimentoAnaliticoCom":
                    return base.OnAllowAction(action) && Entity.DettaglioEvasione.Where(r => r.TipoDocumentoCollegato == TipologiaDocumento.OrdineLavorazione).Count() == 0;
                default:
                    return base.OnAllowAction(action);
            }
        }

        #endregion

        #region Private functions

        private void ImpostaVisibilitaColonneDDTEmessoAFornitore()
        {
            RigheDocumento.HiddenColumns.Add("QuantitaEvasa");
            RigheDocumento.HiddenColumns.Add("RigaChiusa");
            RigheDocumento.HiddenColumns.Add("ChiudiRigaCollegata");
            RigheDocumento.HiddenColumns.Add("NrGiorniRateiRisconti");
            RigheDocumento.HiddenColumns.Add("DataInizioRateiRisconti");
            RigheDocumento.HiddenColumns.Add("DataFineRateiRisconti");
            RigheDocumento.HiddenColumns.Add("DescrizioneListinoAcquisto");
            RigheDocumento.HiddenColumns.Add("RagioneSociale");
            RigheDocumento.HiddenColumns.Add("DescrizioneListino");
            RigheDocumento.HiddenColumns.Add("ImportoScontoAgenti");
            RigheDocumento.HiddenColumns.Add("ImportoProvvigioneAgenti");
            RigheDocumento.HiddenColumns.Add("Action_CMDettaglioAgenti");
            RigheDocumento.HiddenColumns.Add("Action_CMDettaglioConai");
        }

        /// <summary>
        /// Locks the invoice, evasion, Intrastat-cause and public-administration fields. Hides the
        /// Registrato, SegueFattura, Accompagnatoria, deferred-VAT and due-dates-in-invoice
        /// options. Leaves the three Intrastat options visible but read-only.
        /// </summary>
        private void ImpostaVisibilitaCampiDDTEmessoAFornitore()
        {
            CodTipologiaFat.IsReadOnly = true;
            DataEvasione.IsReadOnly = true;
            DataEvasioneRichiesta.IsReadOnly = true;
            StatoOrdine.IsReadOnly = true;
            CodCausaleIntra.IsReadOnly = true;
            ControlliPA.IsReadOnly = true;
            CodiceDestinatario.IsReadOnly = true;
            StatoDocumentoPA.IsReadOnly = true;
            RiferimentoTipoDocumento.IsReadOnly = true;
            TipoDocumentoPA.IsReadOnly = true;
            OperazioniDocumento.HiddenValues.Add("Registrato");
            OpzioniContabili.HiddenValues.Add("SegueFattura");
            OpzioniContabili.HiddenValues.Add("Accompagnatoria");
            OpzioniIntrastat.ReadonlyValues.Add("Intrastat");
            OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
            OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
            OpzioniContabili.HiddenValues.Add("IvaEsigibilitaDifferita");
            OpzioniScadenze.HiddenValues.Add("ScadenzeInFattura");
        }

        private void ImpostaAbilitazioneCampiDDTEmessoAFornitore()
        {
            IdBanca.IsReadOnly = true;
            idIndirizzoFattura.IsReadOnly = true;
            Priorita.IsReadOnly = true;
        }
        #endregion
    }
}
