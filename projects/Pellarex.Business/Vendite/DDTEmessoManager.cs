/*
 * Configures the sales document manager for delivery notes issued to customers: customer registry
 * and properties views, its own row type and print item, and read-only rules applied after each
 * load. Booklet handling follows the same path as the supplier note: the lookup is filtered by
 * year, a new document is renumbered when the booklet changes, and the booklet is locked once the
 * note is numbered. Besides two importers gated by licence modules, it offers a transformation
 * action. That action opens a modal prepared from server data and, on success, closes the note as
 * extraordinary.
 */
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public class DDTEmessoManager : DocumentoVenditaManager
    {
        protected override string GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaDdtEmessi";
            }
        }

        protected override string GetItemNameStampa
        {
            get
            {
                return "RptStampaDDTEmessi";
            }
        }

        protected override string GetViewNameAnagrafica
        {
            get
            {
                return "AnagraficaClienti";
            }
        }

        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoDDTEmesso();
        }

        public CodeControlDescriptor CodBollettario { get; protected set; }
        /// <summary>
        /// Lookup for the prepaid-service column of the row grid; OnInit points it at the services
        /// registry.
        /// </summary>
        public CodeControlDescriptor RigheDocumento_ServizioPrepagato { get; protected set; }
        public new DDTEmessoEntity Entity
        {
            get
            {
                return ((DDTEmessoEntity)base.mEntity);
            }
        }

        #region Events
        /// <summary>
        /// Booklets are filtered by the registration year, or by the application date's year when
        /// no entity is loaded.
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
        /// Renumbers only while the document is being added; a saved note keeps its number.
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
            RigheDocumento_ServizioPrepagato.ViewName = "AnagraficaServizi";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaCampiDDTEmesso();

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
        /// The note is numbered, but not registered in accounting and not printed. Warehouse
        /// movements are written only if RigheMagazzinoPresenti returns true.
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

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "ImportatoreOrdiniDaCliente":
                    ApriImportatore("ImportatoreOrdiniDaCliente", TipologiaDocumento.OrdineDaCliente, false);
                    break;
                case "ImportatoreDDTRicevutiDaCliente":
                    ApriImportatore("ImportatoreDDTRicevutiDaCliente", TipologiaDocumento.DDTRicevutoDaCliente, false);
                    break;
                // The parameters carry the document's property code, so the server returns
                // transformation settings for that property. The origin id is set before the modal
                // opens.
                case "TrasformazioneDdtEmesso":
                    GenericParamEntity genericParam = new GenericParamEntity();
                    genericParam.Parameters.Add(new DataParameter("ProprietaDocumento", DataType.String, Entity.CodiceProprieta));

                    TrasformazioneDocumentiEntity trasformazioneEntity = mServerCommand.GetEntity<TrasformazioneDocumentiEntity>("TrasformazioneDdtEmesso", genericParam);
                    trasformazioneEntity.IdDocumentoOrigine = Entity.IdDocumento;

                    ResultEntity resul = ClientCommand.ShowModal<ResultEntity>("TrasformazioneDdtEmesso", trasformazioneEntity);

                    // The note is marked closed as extraordinary only when the modal returns a
                    // result with info messages. A null result, or one without infos, leaves the
                    // note unchanged.
                    if (resul != null && resul.MessageList.HasInfos)
                    {
                        Entity.StatoChiusura = StatoChiusuraDocumento.Straordinaria;
                        ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), resul.MessageList);
                    }
                    break;

            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportatoreOrdiniDaCliente":
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente);
                case "ImportatoreDDTRicevutiDaCliente":
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Vendite);
                // This case does not consult the base permission. The note must be saved with no
                // pending changes (state None), still open, already numbered and flagged
                // SegueFattura, with no row already in transformation. Any failing check returns
                // false.
                case "TrasformazioneDdtEmesso":
                    if (Entity.EntityState != CardEntityState.None)
                        return false;
                    if (Entity.StatoChiusura != StatoChiusuraDocumento.Aperto)
                        return false;
                    if (!Entity.NumerazioneGiaAssegnata)
                        return false;
                    if (!Entity.SegueFattura)
                        return false;
                    if (Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.InTrasformazione).Count() > 0)
                        return false;
                    return true;
                default:
                    return base.OnAllowAction(action);
            }
        }

        #endregion

        #region Functions
        private void ImpostaVisibilitaCampiDDTEmesso()
        {
            DataEvasione.IsReadOnly = true;
            DataEvasioneRichiesta.IsReadOnly = true;
            StatoOrdine.IsReadOnly = true;
            Priorita.IsReadOnly = true;
            OperazioniDocumento.HiddenValues.Add("Registrato");
            OpzioniContabili.HiddenValues.Add("Accompagnatoria");
            // ControlliPA is editable only when Impostazioni.IsEntePubblico is true; the other
            // fields set here are always read-only.
            ControlliPA.IsReadOnly = !Entity.Impostazioni.IsEntePubblico;
            StatoDocumentoPA.IsReadOnly = true;
        }
        #endregion
    }
}
