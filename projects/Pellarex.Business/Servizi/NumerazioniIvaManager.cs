/*
 * Drives the edit card for a VAT numbering record. OnInit creates the server command, sets up the
 * two lookups and hides some register-type values. Load, action and field-change hooks then set
 * which controls are read-only from the register type, the year and whether the section is already
 * used, and clear entity values that no longer apply. mServerCommand is created in OnInit and read
 * when the year changes, so OnInit has to run first. Save asks for confirmation when the activity
 * code changes after definitive settlements exist.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    public class NumerazioniIvaManager : UIManagerBase
    {
        /// <summary>
        /// Used by GestisciIvaAlMargine to read the VAT parameters for the entity's year.
        /// </summary>
        protected CardCommand mServerCommand;

        #region control descriptors

        public CodeControlDescriptor IdSezAutofatture { get; protected set; }

        public ControlDescriptor Anno { get; protected set; }

        public ControlDescriptor SezionaleIva { get; protected set; }

        public ControlDescriptor UsaSezAutoftSpecifico { get; protected set; }

        public ControlDescriptor SoggettoFatturePA { get; protected set; }

        public ControlDescriptor SplitPayment { get; protected set; }

        public ControlDescriptor Numerazione { get; protected set; }

        public ComboControlDescriptor TipoVentilazione { get; protected set; }

        public ComboControlDescriptor TiporegIva { get; protected set; }

        public CodeControlDescriptor CodAttivita { get; protected set; }

        public ControlDescriptor IvaAlMargineGlobale { get; protected set; }

        public ComboControlDescriptor TipoCorrispettivoAGO { get; protected set; }

        #endregion
        public NumerazioniIvaManager()
        {
            
        }

        /// <summary>
        /// Hides the base Entity with a typed view; the cast throws InvalidCastException if mEntity
        /// holds another reference type.
        /// </summary>
        public new NumerazioniIvaEntity Entity
        {
            get
            {
                return (NumerazioniIvaEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
            IdSezAutofatture.BrowserFilter = SezAutofatture_BrowserFilter;
            IdSezAutofatture.ViewName = "SezionaliIvaAttivi";
            CodAttivita.ViewName = "AttivitaSeparate";
            // Values 4 to 8 stay hidden for the whole life of the card.
            NascondiValoriTipoRegistro();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Ventilation stays editable only on an Autofatture register whose section is not yet
            // used.
            TipoVentilazione.IsReadOnly = Entity.TipoRegistroIva != TipoRegistro.Autofatture || Entity.SezionaleUtilizzato;
            AbilitaCampiChiave();
            GestisciAbilitazioneCampi();

            // A snapshot taken on each load; OnBeforeAction compares it with the current code to
            // spot a change before saving.
            Entity.OldCodAttivita = Entity.CodAttivita;

            TipoCorrispettivoAGO.IsReadOnly = !(Entity.TipoRegistroIva == TipoRegistro.Autofatture);
        }

        private void SezAutofatture_BrowserFilter(BrowserFilterArg arg)
        {
            // Reads Entity.Anno each time the lookup opens, so a year of 2023 lists only the
            // sections for 2023.
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.Anno));
        }

        /// <summary>
        /// Only Save is checked. A prompt appears only when a definitive settlement exists and the
        /// activity code differs from the loaded snapshot. Answering No returns an info message in
        /// place of the base result.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Save")
            {
                if(Entity.LiquidazioneDefinitivaPeriodo && Entity.OldCodAttivita != Entity.CodAttivita)
                {
                    if(ClientCommand.ShowUserMessage(new TextItem("Attenzione esistono già delle liquidazioni iva definitive per l'anno in corso, modificando il codice attività potrebbero verificarsi delle incongruenze. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        MessageList lActMessagge = new MessageList();
                        lActMessagge.Add(new MessageItem("Operazione Annullata", -1, MessageType.Info));
                        return lActMessagge;
                    }
                    else
                        return base.OnBeforeAction(action);
                }
                return base.OnBeforeAction(action);
            }
            
            // Actions other than Save return null without calling the base method.
            return null;
        }


        protected override void OnAfterAction(string action)
        {
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
            {
                AbilitaNumerazione();
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "UsaSezionaleAutofattureSpecifico":
                    AbilitaSezionaleAutoFattura();
                    // The chosen section is cleared whichever way the checkbox is switched.
                    Entity.SezionaleAutofatture = string.Empty;
                    break;
                case "TipoRegistroIva":
                    // Runs before the resets below, so read-only states already match the new
                    // register type.
                    GestisciAbilitazioneCampi();
                    // Each register type clears fields that do not apply to it. Acquisti drops
                    // split payment, Vendite drops the specific self-invoice section, and
                    // Autofatture drops both. Acquisti and Vendite also reset the AGO type to
                    // normal.
                    switch (Entity.TipoRegistroIva)
                    {
                        case TipoRegistro.Acquisti:
                            Entity.SplitPayment = false;
                            Entity.TipoCorrispettivoAGOVisualizzato = Pellarex.Enum.TipoCorrispettivoAGO.CorrispettivoNormale;
                            break;
                        case TipoRegistro.Vendite:
                            Entity.UsaSezionaleAutofattureSpecifico = false;
                            Entity.SezionaleAutofatture = string.Empty;
                            Entity.TipoCorrispettivoAGOVisualizzato = Pellarex.Enum.TipoCorrispettivoAGO.CorrispettivoNormale;
                            break;
                        case TipoRegistro.Autofatture:
                            Entity.SplitPayment = false;
                            Entity.UsaSezionaleAutofattureSpecifico = false;
                            Entity.SezionaleAutofatture = string.Empty;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Anno":
                    GestisciAbilitazioneSplitPayment();
                    GestisciIvaAlMargine();
                    break;
            }
        }

        private void GestisciIvaAlMargine()
        {
            // A year of 0 skips the lookup and keeps the previous ParametriIvaMargineGlobale
            // value.
            if (Entity.Anno != 0)
                Entity.ParametriIvaMargineGlobale = AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, Entity.Anno).RegimeIvaMargine == RegimeIvaMargine.Globale;
            // The field is editable only when the IvaMargine module is licensed, separate
            // activities are off and the year's regime is Globale.
            IvaAlMargineGlobale.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) || Entity.GestioneAttivitaSeparate || !Entity.ParametriIvaMargineGlobale;
        }

        private void NascondiValoriTipoRegistro()
        {
            TiporegIva.HiddenValues.Add(4);
            TiporegIva.HiddenValues.Add(5);
            TiporegIva.HiddenValues.Add(6);
            TiporegIva.HiddenValues.Add(7);
            TiporegIva.HiddenValues.Add(8);
        }

        private void AbilitaNumerazione()
        {
            if (Entity.SezionaleUtilizzato)
            {
                Numerazione.IsReadOnly = true;
                return;
            }

            Numerazione.IsReadOnly = false;
        }

        /// <summary>
        /// Locks every dependent control and then unlocks by type. Acquisti unlocks the
        /// specific-section checkbox, Autofatture unlocks ventilation unless the section is used,
        /// and Vendite unlocks split payment from 2015. For example, Vendite with a year of 2014
        /// stays locked.
        /// </summary>
        private void GestisciAbilitazioneCampi()
        {
            UsaSezAutoftSpecifico.IsReadOnly = true;
            AbilitaSezionaleAutoFattura();
            TipoVentilazione.IsReadOnly = true;
            SplitPayment.IsReadOnly = true;
            CodAttivita.IsReadOnly = !Entity.GestioneAttivitaSeparate;
            TipoCorrispettivoAGO.IsReadOnly = !(Entity.TipoRegistroIva == TipoRegistro.Autofatture);

            switch (Entity.TipoRegistroIva)
            {
                case TipoRegistro.Acquisti:
                    UsaSezAutoftSpecifico.IsReadOnly = false;
                    break;
                case TipoRegistro.Autofatture:
                    TipoVentilazione.IsReadOnly = Entity.SezionaleUtilizzato;
                    break;
                case TipoRegistro.Vendite:
                    if(Entity.Anno >= 2015)
                        SplitPayment.IsReadOnly = false;
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Outside Acquisti this also clears SezionaleAutofatture, so every caller changes the
        /// entity as well.
        /// </summary>
        private void AbilitaSezionaleAutoFattura()
        {
            if (Entity.TipoRegistroIva == TipoRegistro.Acquisti)
            {
                IdSezAutofatture.IsReadOnly = !Entity.UsaSezionaleAutofattureSpecifico;
            }
            else
            {
                IdSezAutofatture.IsReadOnly = true;
                Entity.SezionaleAutofatture = string.Empty;
            }
        }

        private void AbilitaCampiChiave()
        {
            // Year and section are part of the key, so they can be edited only on a record still
            // in the Added state.
            Anno.IsReadOnly = Entity.EntityState != CardEntityState.Added;
            SezionaleIva.IsReadOnly = Entity.EntityState != CardEntityState.Added;
            TiporegIva.IsReadOnly = Entity.SezionaleUtilizzato;
        }

        private void GestisciAbilitazioneSplitPayment()
        {
            // Unlike GestisciAbilitazioneCampi, this also clears the flag when locking. Changing a
            // Vendite year from 2016 to 2014 sets SplitPayment to false.
            if(Entity.Anno >= 2015 && Entity.TipoRegistroIva == TipoRegistro.Vendite)
            {
                SplitPayment.IsReadOnly = false;
            }
            else
            {
                SplitPayment.IsReadOnly = true;
                Entity.SplitPayment = false;
            }
        }

    }
}
