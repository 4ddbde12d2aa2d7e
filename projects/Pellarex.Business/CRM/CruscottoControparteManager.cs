/*
 * Drives a counterpart dashboard listing documents, accounting entries, due dates, warehouse rows
 * and prices for one customer or supplier. OnInit configures filter bars and wires two lists to
 * detail items whose input entities are built on demand. OnDataLoaded seeds counterpart, period
 * and currency from the opening parameters and sets column and chart-type visibility.
 * OnDataChanged, OnBeforeAction and the Refresh branch of OnAction share mIdAnagraficaPrecedente
 * so cached detail collections are cleared when the counterpart changes. Context-menu actions open
 * the card matching the selected row's document type, and the situation actions build and export
 * customer or supplier reports.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Scadenziari;
using Pellarex.Scadenziario;

namespace Pellarex.CRM
{
    public class CruscottoControparteManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; used for Refresh, for detail and report entities and for the exchange
        /// lookup, so OnInit must come first.
        /// </summary>
        protected DataViewCommand mServerCommand;

        /// <summary>
        /// Counterpart id as of the last Refresh, or 0 after loading. Example: after a Refresh on 5
        /// it holds 5; switching to 8 stores 5 from OldValue, so the next Refresh sees 5 != 8 and
        /// clears the cached details.
        /// </summary>
        protected Int32 mIdAnagraficaPrecedente;

        public CruscottoControparteEntity Entity { get { return (CruscottoControparteEntity)mEntity; } }

        public CruscottoControparteManager()
        {

        }
        
        public CodeControlDescriptor IdAnagrafica { get; set; }

        public ListViewControlDescriptor DettaglioTesteDocumenti { get; set; }

        public ListViewControlDescriptor DettaglioTesteDocumentiConScadenze { get; set; }

        public ListViewControlDescriptor DettaglioTesteDocumentiContabili { get; set; }

        public ListViewControlDescriptor DettaglioEffettiInsoluti { get; set; }

        public ListViewControlDescriptor DettaglioTesteDocumentiRighe { get; set; }

        public ListViewControlDescriptor DettaglioScadenze { get; set; }

        public ListViewControlDescriptor DettaglioRigheDocumentiAcquisti { get; set; }

        public ListViewControlDescriptor DettaglioRigheDocumentiVendite { get; set; }

        public ListViewControlDescriptor DettaglioRigheMagazzino { get; set; }

        public ListViewControlDescriptor DettaglioRighePNDocumenti { get; set; }

        public ComboControlDescriptor TipoGraficoFatturato { get; protected set; }

        public ComboControlDescriptor TipoGraficoFatturatoArticoliServizi { get; protected set; }

        public ListViewControlDescriptor DettaglioDocumentiSoloRighe { get; set; }

        public ListViewControlDescriptor DettaglioTesteDocumentiConScadenzeSoloRighe { get; set; }

        public ListViewControlDescriptor DettaglioPrezziArticoli { get; set; }

        public ListViewControlDescriptor DettaglioArticoliClientiFornitori { get; set; }

        /// <summary>
        /// All descriptors used here are dereferenced without null checks. The accounting-documents
        /// list opens ScadenzeCollegate and the document-rows list opens RighePNCollegate as detail
        /// items; the delegates assigned here build each detail's input entity from the selected
        /// row when it opens.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<DataViewCommand>();

            IdAnagrafica.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;

            DettaglioTesteDocumenti.AllowFilterBar = true;

            DettaglioTesteDocumentiContabili.AllowFilterBar = true;

            DettaglioScadenze.AllowFilterBar = true;

            DettaglioTesteDocumentiConScadenze.AllowFilterBar = true;

            DettaglioTesteDocumentiRighe.AllowFilterBar = true;

            DettaglioDocumentiSoloRighe.AllowFilterBar = true;

            (this.DettaglioTesteDocumentiContabili as ListControlDescriptorBase).DetailItemName = "ScadenzeCollegate";

            (this.DettaglioTesteDocumentiContabili as ListControlDescriptorBase).OnDetailGetEntity = DettaglioTesteDocumentiContabili_OnDetailGetEntity;

            (this.DettaglioTesteDocumentiRighe as ListControlDescriptorBase).DetailItemName = "RighePNCollegate";

            (this.DettaglioTesteDocumentiRighe as ListControlDescriptorBase).OnDetailGetEntity = DettaglioTesteDocumentiRighe_OnDetailGetEntity;

            DettaglioRigheDocumentiAcquisti.AllowFilterBar = true;

            DettaglioRigheDocumentiVendite.AllowFilterBar = true;

            DettaglioRigheMagazzino.AllowFilterBar = true;

            DettaglioRighePNDocumenti.AllowFilterBar = true;
        }

        /// <summary>
        /// The tracker is reset to 0, so the first Refresh after loading clears the cached details
        /// whenever a counterpart is set.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            mIdAnagraficaPrecedente = 0;
            // Parameters are read as ParametriAperturaCruscottoAttivitaOpportunita, which also
            // carries the currency; visibility is set afterwards from the discount counts of the
            // loaded entity.
            if (ClientParam != null)
            {
                ParametriAperturaCruscottoAttivitaOpportunita param = ClientParam as ParametriAperturaCruscottoAttivitaOpportunita;
                Entity.IdAnagrafica = param.IdAnagrafica;
                Entity.DataInizio = param.DataInizio;
                Entity.DataFine = param.DataFine;
                Entity.Divisa = param.Divisa;
            }
            ImpostaVisibilitaColonne();

            ImpostaTipoGraficoFatturato();

            ImpostaTipoGraficoFatturatoArticoli();
        }

        /// <summary>
        /// Builds the input for the RighePNCollegate detail of the selected document row. Divisa is
        /// passed only when a counterpart is selected (IdAnagrafica not 0); otherwise the
        /// constructor without currency is used.
        /// </summary>
        private void DettaglioTesteDocumentiRighe_OnDetailGetEntity(OpenDetailArg arg)
        {
            TestaDocumentoCommonCruscottoControparte currentItem = this.DettaglioTesteDocumentiRighe.CurrentItem as TestaDocumentoCommonCruscottoControparte;
            RighePNCollegateParamEntity entityParams;
            if ((decimal)this.Entity.IdAnagrafica != 0.0M)
            {
                entityParams = new RighePNCollegateParamEntity(currentItem.IdDocumento, Entity.Divisa);
            }
            else
            {
                entityParams = new RighePNCollegateParamEntity(currentItem.IdDocumento);
            }
            
            // The detail entity is fetched from the server by item name, and assigning it to
            // arg.InputEntity is what the opened detail receives.
            RighePNCollegateEntity builder = this.mServerCommand.GetEntity<RighePNCollegateEntity>("RighePNCollegate", entityParams);
            arg.InputEntity = builder;
        }

        /// <summary>
        /// Same pattern for the ScadenzeCollegate detail, always tagged as the Contabile document
        /// family; the currency again depends on a counterpart being selected.
        /// </summary>
        private void DettaglioTesteDocumentiContabili_OnDetailGetEntity(OpenDetailArg arg)
        {
            TestaPNDocumentoCruscottoControparte currentItem = this.DettaglioTesteDocumentiContabili.CurrentItem as TestaPNDocumentoCruscottoControparte;
            ScadenzeCollegateParamEntity entityParams;
            if ((decimal)this.Entity.IdAnagrafica != 0.0M)
            {
                entityParams =
                    new ScadenzeCollegateParamEntity(
                        currentItem.IdDocumento, TipoFamigliaDocumento.Contabile, Entity.Divisa);
            }
            else
            {
                entityParams =
                    new ScadenzeCollegateParamEntity(
                        currentItem.IdDocumento, TipoFamigliaDocumento.Contabile);
            }
            ScadenzeCollegateEntity builder =
                this.mServerCommand.GetEntity<ScadenzeCollegateEntity>("ScadenzeCollegate", entityParams);
            arg.InputEntity = builder;
        }

        /// <summary>
        /// Only IdAnagrafica changes that have a previous value update the tracker. The first one
        /// after a reset stores the entity's current id; later ones store the old value. OldValue
        /// is unboxed as int, so it must hold an Int32.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == "IdAnagrafica" && e.OldValue != null)
            {
                if (mIdAnagraficaPrecedente == 0)
                {
                    mIdAnagraficaPrecedente = Entity.IdAnagrafica;
                }
                else
                {
                    mIdAnagraficaPrecedente = (int)e.OldValue;
                }
            }
        }

        /// <summary>
        /// Never calls the base validation and always returns an empty list; its only effect is the
        /// clearing step on Refresh.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();
            if (action == "Refresh")
            {
                // A counterpart different from the last Refresh makes the five cached detail
                // collections stale, so they are nulled before the server reloads.
                if (mIdAnagraficaPrecedente != Entity.IdAnagrafica)
                {
                    AzzeraTmpDynamic();
                }
                return result;
            }
            return result;            
        }
        
        /// <summary>
        /// The situation reports need a counterpart: with IdAnagrafica 0 both actions are disabled;
        /// other actions follow the base rule.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == "SituazioneClienti" || action == "SituazioneFornitori")
            {
                return (this.Entity.IdAnagrafica != 0);
            }

            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    // Currency formats are set before the server refresh so reloaded amounts use
                    // the selected Divisa. The tracker is updated afterwards, so the next
                    // OnBeforeAction compares against this counterpart.
                    ImpostaSimboloDivisa();
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    mIdAnagraficaPrecedente = Entity.IdAnagrafica;
                    break;
                case "CMVisualizzaDocumento":
                    VisualizzaDocumento();
                    break;
                case "CMVisualizzaDocumentoRighe":
                    VisualizzaDocumentoRighe();
                    break;
                case "CMVisualizzaDocumentoMagazzinoRighe":
                    VisualizzaDocumentoMagazzinoRighe();
                    break;
                case "CMVisualizzaDocumentoContabile":
                    VisualizzaDocumentoContabile();
                    break;
                case "CMVisualizzaDocumentoConScadenze":
                    VisualizzaDocumentoConScadenze();
                    break;
                case "CMVisualizzaDocumentoConScadenzeRighe":
                    VisualizzaDocumentoConScadenzeRighe();
                    break;
                case "CMVisualizzaDocumentoPrezziArticoli":
                    VisualizzaDocumentoPrezziArticoli();
                    break;
                case "CMVisualizzaDocumentoArticoliCliFor":
                    VisualizzaDocumentoArticoliCliFor();
                    break;
                // Both dashboards get the same parameters built from the current entity; only the
                // view name differs.
                case "CruscottoAttivita":
                case "CruscottoOpportunita":
                    ParametriAperturaCruscottoAttivitaOpportunita param = new ParametriAperturaCruscottoAttivitaOpportunita();
                    param.TipoAnagrafica = Entity.TipoAnagrafica;
                    param.IdAnagrafica = Entity.IdAnagrafica;
                    param.DataInizio = Entity.DataInizio;
                    param.DataFine = Entity.DataFine;
                    if (action == "CruscottoAttivita")
                    {
                        ClientCommand.ShowDataView("CruscottoCRMAttivita", null, param, null);
                    }
                    else
                    {
                        ClientCommand.ShowDataView("CruscottoCRMOpportunita", null, param, null);
                    }
                    break;
                case "SituazioneClienti":
                    ApriStampaSituazioneClienti();
                    break;
                case "SituazioneFornitori":
                    ApriStampaSituazioneFornitori();
                    break;
            }
        }                 
        
        /// <summary>
        /// The card name is derived from the row's TipoDocumento, so one handler serves every
        /// document type in the list; no selection means no action.
        /// </summary>
        protected virtual void VisualizzaDocumentoConScadenze()
        {
            TestaDocumentoCommonCruscottoControparte currentItem = DettaglioTesteDocumentiConScadenze.CurrentItem as TestaDocumentoCommonCruscottoControparte;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName((TipologiaDocumento)currentItem.TipoDocumento), currentItem.IdDocumento);
            }
        }

        /// <summary>
        /// Same lookup on the due-dates rows-only list; rows of another type cast to null and are
        /// ignored.
        /// </summary>
        protected virtual void VisualizzaDocumentoConScadenzeRighe()
        {
            TestaRigaDocumentoCruscottoControparte currentItem = DettaglioTesteDocumentiConScadenzeSoloRighe.CurrentItem as TestaRigaDocumentoCruscottoControparte;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName((TipologiaDocumento)currentItem.TipoDocumento), currentItem.IdDocumento);
            }
        }

        /// <summary>
        /// Same lookup on the article prices list.
        /// </summary>
        protected virtual void VisualizzaDocumentoPrezziArticoli()
        {
            TestaRigaDocumentoCruscottoControparte currentItem = DettaglioPrezziArticoli.CurrentItem as TestaRigaDocumentoCruscottoControparte;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName((TipologiaDocumento)currentItem.TipoDocumento), currentItem.IdDocumento);
            }
        }

        /// <summary>
        /// Same lookup on the customer/supplier articles list, whose rows are
        /// RigaProdottiClientiFornitori.
        /// </summary>
        protected virtual void VisualizzaDocumentoArticoliCliFor()
        {
            RigaProdottiClientiFornitori currentItem = DettaglioArticoliClientiFornitori.CurrentItem as RigaProdottiClientiFornitori;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName((TipologiaDocumento)currentItem.TipoDocumento), currentItem.IdDocumento);
            }
        }

        #region Metodi privati
        /// <summary>
        /// Nulls the five cached detail collections. Refresh reaches it through OnBeforeAction when
        /// the counterpart changes; being virtual, derived managers can extend what gets cleared.
        /// </summary>
        protected virtual void AzzeraTmpDynamic()
        {
            Entity.DettaglioMovimentiMagazzino = null;
            Entity.DettaglioMovimentiMagazzinoRighe = null;
            Entity.DettaglioPNContabili = null;
            Entity.DettaglioPrezziArticoli = null;
            Entity.DettaglioArticoliClientiFornitori = null;
        }

        /// <summary>
        /// Hides Sconto1 to Sconto4 on the purchase and sales row lists, then shows the first
        /// NumeroScontiAcquisti and NumeroScontiVendite respectively. Example: 3 purchase and 1
        /// sales discount leave Sconto4 hidden on purchases and Sconto2 to Sconto4 on sales.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonne()
        {
            // Imposto tutte le colonne nascoste
            for (int key = 1; key <= 4; key++)
                DettaglioRigheDocumentiAcquisti.HiddenColumns.Add("Sconto" + key.ToString());

            for (int key = 1; key <= 4; key++)
                DettaglioRigheDocumentiVendite.HiddenColumns.Add("Sconto" + key.ToString());

            // Mostro le colonne sconti in chiaro visualizzando 
            // tutte le colonne dettaglio fino al numero massimo di sconti di testata
            for (int key = 1; key <= Entity.NumeroScontiAcquisti; key++)
                DettaglioRigheDocumentiAcquisti.HiddenColumns.Remove("Sconto" + key.ToString());

            for (int key = 1; key <= Entity.NumeroScontiVendite; key++)
                DettaglioRigheDocumentiVendite.HiddenColumns.Remove("Sconto" + key.ToString());
        }

        /// <summary>
        /// Hides a fixed set of chart types from the revenue combo; the articles/services combo
        /// below hides the same set except 0.
        /// </summary>
        private void ImpostaTipoGraficoFatturato()
        {
            this.TipoGraficoFatturato.HiddenValues.Add(0);
            this.TipoGraficoFatturato.HiddenValues.Add(2);
            this.TipoGraficoFatturato.HiddenValues.Add(3);
            this.TipoGraficoFatturato.HiddenValues.Add(7);
            this.TipoGraficoFatturato.HiddenValues.Add(18);
        }

        private void ImpostaTipoGraficoFatturatoArticoli()
        {
            this.TipoGraficoFatturatoArticoliServizi.HiddenValues.Add(2);
            this.TipoGraficoFatturatoArticoliServizi.HiddenValues.Add(3);
            this.TipoGraficoFatturatoArticoliServizi.HiddenValues.Add(7);
            this.TipoGraficoFatturatoArticoliServizi.HiddenValues.Add(18);
        }

        private void VisualizzaDocumento()
        {
            TestaDocumentoCommonCruscottoControparte currentItem = DettaglioTesteDocumenti.CurrentItem as TestaDocumentoCommonCruscottoControparte;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName((TipologiaDocumento)currentItem.TipoDocumento), currentItem.IdDocumento);
            }
        }

        private void VisualizzaDocumentoRighe()
        {
            TestaRigaDocumentoCruscottoControparte currentItem = DettaglioDocumentiSoloRighe.CurrentItem as TestaRigaDocumentoCruscottoControparte;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName((TipologiaDocumento)currentItem.TipoDocumento), currentItem.IdDocumento);
            }
        }

        private void VisualizzaDocumentoMagazzinoRighe()
        {
            TestaRigaDocumentoMagazzinoCruscottoControparte currentItem =
                DettaglioRigheMagazzino.CurrentItem as TestaRigaDocumentoMagazzinoCruscottoControparte;
            if (currentItem != null)
            {
                // Reads the warehouse rows list. Only warehouse-type rows act
                // here, and they always open the warehouse document card whatever the row's own
                // type.
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName(TipologiaDocumento.MovimentoDiMagazzino), currentItem.IdDocumento);
            }
        }

        /// <summary>
        /// For accounting entries the card name is resolved from both TipoDocumento and
        /// TipoRegistroIva.
        /// </summary>
        private void VisualizzaDocumentoContabile()
        {
            TestaPNDocumentoCruscottoControparte currentItem = DettaglioTesteDocumentiContabili.CurrentItem as TestaPNDocumentoCruscottoControparte;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName((TipologiaDocumento)currentItem.TipoDocumento, (TipoRegistro)currentItem.TipoRegistroIva), currentItem.IdDocumento);
            }
        }

        private void VisualizzaDocumentoScadenza()
        {
            RigaScadenza currentItem = DettaglioScadenze.CurrentItem as RigaScadenza;
            if (currentItem != null)
            {
                ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName(currentItem.TipoDocumento, currentItem.TipoRegIva), currentItem.IdDocumento);
            }
        }

        /// <summary>
        /// Gets a report entity from the server and fills it for the current counterpart: open due
        /// dates only, detailed layout, bills summary with EscludiFuoriCicloAttivo. The report is
        /// then shown with the Export print action.
        /// </summary>
        private void ApriStampaSituazioneClienti()
        {
            SituazioneClientiEntity entity = 
                this.mServerCommand.GetEntity<SituazioneClientiEntity>("RptSituazioneClienti");
            entity.IdAnagrafica = this.Entity.IdAnagrafica;
            entity.RagioneSociale = this.Entity.RagioneSociale;
            entity.TipoAnalisi = TipoAnalisiSituazione.Cliente;
            entity.TipologiaScadenze = Pellarex.Scadenziari.TipoScadenze.SoloAperte;
            entity.TipoStampa = TipoStampaSinteticaDettagliata.Dettagliata;
            entity.RiepilogoEffetti = true;
            entity.ConsideraEffetti = ConsideraEffetti.EscludiFuoriCicloAttivo;
            // Open instalments are included up to one year past the period end. Example: DataFine
            // plus one year becomes RateAperteFinoAl.
            entity.RateAperteFinoAl = this.Entity.DataFine.AddYears(1);

            // Ordering by registry account is switched on only when the accounting module is
            // licensed; otherwise the value returned by the server stays.
            if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Contabilita))
                entity.OrdinaContoAnagrafico = true;

            this.ClientCommand.ShowReport(
                 "RptSituazioneClienti",
                 entity,
                 null,
                 null,
                 PrintAction.Export
                 );
        }

        /// <summary>
        /// Same flow as the customer report but on the supplier entity, without the bills summary
        /// and bills filter settings.
        /// </summary>
        private void ApriStampaSituazioneFornitori()
        {
            SituazioneFornitoriEntity entity =
                this.mServerCommand.GetEntity<SituazioneFornitoriEntity>("RptSituazioneFornitori");
            entity.IdAnagrafica = this.Entity.IdAnagrafica;
            entity.RagioneSociale = this.Entity.RagioneSociale;
            entity.TipoAnalisi = TipoAnalisiSituazione.Cliente;
            entity.TipologiaScadenze = Pellarex.Scadenziari.TipoScadenze.SoloAperte;
            entity.TipoStampa = TipoStampaSinteticaDettagliata.Dettagliata;
            entity.RateAperteFinoAl = this.Entity.DataFine.AddYears(1);

            if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Contabilita))
                entity.OrdinaContoAnagrafico = true;

            this.ClientCommand.ShowReport(
                 "RptSituazioneFornitori",
                 entity,
                 null,
                 null,
                 PrintAction.Export
                 );
        }

        /// <summary>
        /// Looks up the exchange for Entity.Divisa at the user's application date. Valuta and
        /// ImportoSconto get its amount format and ValoreUnitario its unit-value format.
        /// </summary>
        private void ImpostaSimboloDivisa()
        {
            Cambio cambio = Pellarex.Common.AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, UserContext.Current.DataApplicazione);
            this.FormatInfoList["Valuta"] = cambio.ValutaDocumento.FormatInfoValuta;
            this.FormatInfoList["ImportoSconto"] = cambio.ValutaDocumento.FormatInfoValuta;
            this.FormatInfoList["ValoreUnitario"] = cambio.ValutaDocumento.FormatInfoValoreUnitario;
        }

        #endregion
    }
}
