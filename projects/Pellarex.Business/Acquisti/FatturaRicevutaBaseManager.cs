/*
 * Sets up the editing card for received invoices, both definitive and provisional, by layering
 * rules on the shared purchase-document manager. Loading the data makes order and DDT fields
 * read-only, hides "Emesso" and clears the read-only accounting options. Importer actions are
 * enabled from the base permission, narrowed by licensed modules and entity flags, then sent to
 * the matching importer. Saving is set up so the document is registered but not numbered or
 * printed, and warehouse values are updated when accompanying or DDT-linked rows exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Intrastat;
// ReSharper disable UnusedMember.Global
// ReSharper disable InconsistentNaming

namespace Pellarex.Acquisti
{
    public class FatturaRicevutaBaseManager : DocumentoAcquistoManager
    {
        #region Protected Methods
        /// <summary>
        /// Both invoice managers share the supplier registry view for the counterparty lookup.
        /// </summary>
        protected override string GetViewNameAnagrafica {get {return "AnagraficaFornitori";}}
        #endregion

        #region Public Methods
        /// <summary>
        /// The base load runs first so the field setup below overrides it; the IVA register is then
        /// locked once the document already has a number.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaCampiFatturaRicevuta();
            SezionaleIva.IsReadOnly = Entity.NumerazioneGiaAssegnata;
        }
        #region Actions

        /// <summary>
        /// Each importer case needs the base permission first and then narrows it; any other action
        /// gets the base answer unchanged.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportatoreFattureRicevuteProvvisorie":
                    if (base.OnAllowAction(action))
                    {
                        // The provisional-invoice importer is refused once the header itself came
                        // from an import.
                        return !Entity.TestaImportata; 
                    }
                    return false;

                case "ImportatoreOrdiniAFornitore":
                    if (base.OnAllowAction(action))
                    {
                        return (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti)); 
                    }
                    return false;

                case "ImportatoreOrdLavorazioneFATRicevute":
                    if (base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
                    {
                         // With no counterparty chosen yet (IdAnagrafica 0) the action is allowed;
                         // once one is set it must be a Terzista, e.g. IdAnagrafica 15 with
                         // Terzista false gives false.
                         return (Entity.IdAnagrafica != 0 ? Entity.Terzista: true);
                    }
                    return false;

                case "ImportatoreDDTRicevuti":
                    if (base.OnAllowAction(action))
                    {
                        // Received DDTs can only be imported into an invoice that is not
                        // accompanying.
                        return !Entity.Accompagnatoria;
                    }
                    return false;

                case "ImportatoreDDTRicevutidaOrdLav":
                    if (base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
                    {
                        return (Entity.IdAnagrafica != 0 ? Entity.Terzista : true);
                    }
                    return false;

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAfterAction(string action)
        {
            // After a DDT import that filled the header, Accompagnatoria is locked if any evasion
            // detail points to a received DDT, so the flag cannot be switched while DDT rows are
            // bound.
            if (action == "ImportatoreDDTRicevuti" && Entity.TestaImportata)
            {
                if (this.Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == TipologiaDocumento.DDTRicevuto).Count() > 0)
                {
                    OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
                }
            }
            base.OnAfterAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base handles shared actions first; the cases below then open importers with the
            // action name, the source document type and false.
            base.OnAction(action);
            switch (action)
            {
                case "CastellettoIva":
                    ApriCastellettoIva();
                    break;
                case "ImportatoreOrdiniAFornitore":
                    ApriImportatore("ImportatoreOrdiniAFornitore", TipologiaDocumento.OrdineAFornitore, false);
                    break;
                case "ImportatoreDDTRicevuti":
                    ApriImportatore("ImportatoreDDTRicevuti", TipologiaDocumento.DDTRicevuto, false);
                    break;
                case "ImportatoreDDTRicevutidaOrdLav":
                    ApriImportatore("ImportatoreDDTRicevutidaOrdLav", TipologiaDocumento.DDTRicevuto, false);
                    break;
                case "ImportatoreFattureRicevuteProvvisorie":
                    ApriImportatore("ImportatoreFattureRicevuteProvvisorie",TipologiaDocumento.FatturaRicevutaProvvisoria, false);
                    break;
                case "ImportatoreOrdLavorazioneFATRicevute":
                    ApriImportatore("ImportatoreOrdLavorazioneFATRicevute", TipologiaDocumento.OrdLavLavorFATRicevute, false);
                    break;
                case "Intrastat":
                    ApriIntrastat();
                    break;

                case "CMDettaglioCespiti":
                    // The cespite detail opens only when the current row is of type Cespite.
                    var currentRigaDocumento = RigheDocumento.CurrentItem as RigaDocumentoAcquisto;
                    if (currentRigaDocumento.TipoRiga == TipoRigaDocumento.Cespite)
                    {
                        VisualizzaDettaglioCespiti((RigaDocumentoAcquisto)currentRigaDocumento);
                    }
                    break;
            }     
        }

        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Intrastat":
                    // Intrastat is checked before it opens; the returned messages come straight
                    // from that check.
                    return VerificaApriIntrastat();
            }
            return base.OnBeforeAction(action);
        }

        #endregion
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            // Saving this document registers it but leaves numbering and printing off.
            var retVal = base.ImpostaOperazioniDocumentiParamEntity();
            retVal.NumeraDocumento = false;
            retVal.RegistraDocumento = true;
            retVal.StampaDocumento = false;
            // Evaluates as (causale set and accompanying, or setting on, or DDT rows imported) and
            // warehouse rows present; e.g. no causale, not accompanying, setting off, one
            // DDT-linked row, warehouse rows present gives true.
            retVal.AggiornaValoriMagazzino = (!string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino) && this.Entity.Accompagnatoria ||
                (this.Entity.Impostazioni.AggiornaValoriMagazzinoDaFatturaRicevuta
                 || ControlloImportazioneRigheDDT())) && RigheMagazzinoPresenti();
            // Warehouse registration needs all three: a causale, warehouse rows and the
            // accompanying flag.
            retVal.RegistraMagazzino = !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) && RigheMagazzinoPresenti() && this.Entity.Accompagnatoria;
            return retVal;
        }
        protected override void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
        {
            // The cespite rule is only checked if the base check has not already cancelled the
            // deletion.
            base.RigheDocumento_BeforeDelete(arg);
            if (arg.CancelMessage == null)
            {
                var item = arg.CurrentItem as RigaDocumentoAcquisto;
                //30510 - 30512
                if (item.TipoRiga == TipoRigaDocumento.Cespite && this.Entity.EntityState == CardEntityState.Modified &&
                    Entity.Registrato && this.Entity.Impostazioni.AmmortamentoEffettuato)
                {
                    // Deletion is refused for a cespite row while the document is modified,
                    // already registered and depreciation is recorded; the message carries the row
                    // number.
                    arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è relativa ad un cespite già ammortizzato", item.NumeroRiga.ToString());
                    return;
                }
            }
        }

        #endregion

        #region Private Methods --------------------------------------------------------------------------------------

        private void ImpostaVisibilitaCampiFatturaRicevuta()
        {
            DataEvasione.IsReadOnly = true;
            DataEvasioneRichiesta.IsReadOnly = true;
            StatoOrdine.IsReadOnly = true;
            CodCausaleIntra.IsReadOnly = true;
            OpzioniDDT.IsReadOnly = true;
            // Clearing here drops any earlier Accompagnatoria lock, so code that re-adds it must
            // run after this setup.
            OpzioniContabili.ReadonlyValues.Clear();
            OperazioniDocumento.HiddenValues.Add("Emesso");
            // Intestazione rows are offered as a row type on invoices.
            RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.Intestazione);
        }

        /// <summary>
        /// Returns true only when the document has rows and at least one evasion detail links to a
        /// received DDT; an empty document gives false.
        /// </summary>
        private bool ControlloImportazioneRigheDDT()
        {
            if (this.Entity.GetRigheDocumento().Count > 0)
            {
                if (this.Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == TipologiaDocumento.DDTRicevuto).Count() > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion
    }
}
