/*
 * Sets up the editing card for received credit notes, both definitive and provisional. Loading
 * hides "Emesso" and makes order fields read-only, and the provisional-note importer is allowed
 * only on non-provisional notes without an imported header. When the Intrastat causale changes,
 * NoIntraQuater is set from whether that causale is a correction. Saving asks for confirmation if
 * the note imports invoice rows and already has a partita, and warehouse flags depend on a causale
 * and the accompanying flag.
 */
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using Pellarex.Intrastat;

// ReSharper disable InconsistentNaming

namespace Pellarex.Acquisti
{
    // ********************************************************* Manager *********************************************************
    public class NotaDiCreditoRicevutaBaseManager : DocumentoAcquistoManager
    {
        #region Protected Methods
        protected override string GetViewNameAnagrafica {get {return "AnagraficaFornitori";}}
        #endregion

        #region Public Methods
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaCampiNotaDiCreditoRicevuta();
            // The IVA register is locked once numbering has been assigned.
            SezionaleIva.IsReadOnly = Entity.NumerazioneGiaAssegnata;
        }
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportatoreNoteCreditoRicevuteProvv":
                    if (base.OnAllowAction(action))
                    {
                        // The provisional-note importer is refused on a note that is itself
                        // provisional or whose header was already imported.
                        return !Entity.TestaImportata && !this.Entity.Provvisoria;
                    }
                    return false;

                default:
                    return base.OnAllowAction(action);
            }
        }
#region Action

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // A change to CausaleIntrastat is handled here without calling the base; every other
            // property goes to the base handler.
            switch (e.Property)
            {
                case "CausaleIntrastat":
                    OnDataChanged_CausaleIntrastat_NotaDiCreditoRicevuta();
                    break;

                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            // The base handles shared actions before these importer, IVA summary, Intrastat and
            // cespite cases run.
            base.OnAction(action);
            switch (action)
            {
                case "CastellettoIva":
                    ApriCastellettoIva();
                    break;
                case "ImportatoreFattureRicevute":
                    ApriImportatore("ImportatoreFattureRicevute", TipologiaDocumento.FatturaRicevuta, false);
                    break;
                case "ImportatoreNoteCreditoRicevuteProvv":
                    ApriImportatore("ImportatoreNoteCreditoRicevuteProvv", TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria, false);
                    break;
                case "Intrastat":
                    ApriIntrastat();
                    break;

                case "CMDettaglioCespiti":
                    var currentRigaDocumento = RigheDocumento.CurrentItem as RigaDocumentoAcquisto;
                    if (currentRigaDocumento.TipoRiga == TipoRigaDocumento.Cespite)
                    {
                        VisualizzaDettaglioCespiti((RigaDocumentoAcquisto)currentRigaDocumento);
                    }
                    break;
            }     
        }
#endregion
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            var retVal = base.ImpostaOperazioniDocumentiParamEntity();
            retVal.NumeraDocumento = false;
            retVal.RegistraDocumento = true;
            retVal.StampaDocumento = false;
            // Unlike invoices, warehouse values are updated only for accompanying notes with a
            // causale, with no check on warehouse rows.
            retVal.AggiornaValoriMagazzino = !string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino) && this.Entity.Accompagnatoria;
            retVal.RegistraMagazzino = !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) && RigheMagazzinoPresenti() && this.Entity.Accompagnatoria;
            return retVal;
        }
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Intrastat":
                    return VerificaApriIntrastat();
                case "Save":
                    // The base checks run first so any messages they return are kept and added to.
                    var result = base.OnBeforeAction(action); 
                    if (EsistonoRigheImportate())
                    {
                        // The question is asked when the note has imported invoice rows and a
                        // non-blank partita.
                        if (!string.IsNullOrWhiteSpace(this.Entity.Partita) || this.Entity.Partita == "Da Assegnare")
                        {
                            var question = new TextItem("La partita della Nota di Credito è relativa alla Fattura importata nel documento. Si desidera continuare?");
                            if (ClientCommand.ShowUserMessage(question, UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                // On "No" the partita is emptied and a "not saved" item with code
                                // -1 is added, creating the list if the base returned null.
                                Entity.Partita = string.Empty;
                                if (result == null)
                                {
                                    result = new MessageList();
                                }
                                result.Add(new MessageItem("Salvataggio non effettuato", -1));
                            }
                        }
                    }
                    return result;
                default:
                    return base.OnBeforeAction(action);
            }
        }

        protected override void OnDataChanged_CodProprieta(DataChangedEventArgs e)
        {
            base.OnDataChanged_CodProprieta(e);
        }
        protected override void CodCausale_BrowserFilter(BrowserFilterArg arg)
        {
            // Causale browsing is limited to the document's counterparty type and to causali whose
            // IncDDT equals CicloPassivo; no base filter is added here.
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.TipologiaAnagrafica));
            arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, TipoFamigliaDocumento.CicloPassivo));
        }
        protected void OnDataChanged_CausaleIntrastat_NotaDiCreditoRicevuta()
        {
            // NoIntraQuater is set only when the causale lookup is valid: a correction causale
            // sets it false, any other true.
            var cau = AlbeTorIntrastat.GetCausaliIntrastat(this.mServerCommand.AlbeTor, Entity.CausaleIntrastat);
            if (cau.IsValid)
            {
                Entity.NoIntraQuater = !cau.Rettifica;
            }
        }

        #endregion

        #region Private Methods --------------------------------------------------------------------------------------

        /// <summary>
        /// Unlike the invoice setup, this does not clear the read-only accounting options.
        /// </summary>
        private void ImpostaVisibilitaCampiNotaDiCreditoRicevuta()
        {
            DataEvasione.IsReadOnly = true;
            DataEvasioneRichiesta.IsReadOnly = true;
            StatoOrdine.IsReadOnly = true;
            CodCausaleIntra.IsReadOnly = true;
            OpzioniDDT.IsReadOnly = true;
            OperazioniDocumento.HiddenValues.Add("Emesso");
            RigheDocumento_TipoRiga.HiddenValues.Remove((int)TipoRigaDocumento.Intestazione);
        }
   
        /// <summary>
        /// Returns true only when the note has rows and some evasion detail links to a received
        /// invoice or provisional invoice; an empty note gives false.
        /// </summary>
        public bool EsistonoRigheImportate()
        {
            if (this.Entity.GetRigheDocumento().Count != 0)
            {
                if (this.Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevuta || a.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevutaProvvisoria).Count() > 0)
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
