/*
 * Drives the screen for a reclassified balance report: it reacts to field edits by locking or
 * unlocking date controls, asking AlbeTorCommon for esercizio and reclassification data, and
 * pushing results into BilancioRiclassificatoEntity. OnInit must run first, because it creates
 * mServerCommand, whose AlbeTor is used by every later lookup. OnDataLoaded and the Infrannuale
 * edit share ImpostaInfrannuale. Most branches that change dates end by calling
 * Entity.ImpostaDate.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
    public class BilancioRiclassificatoManager : UIManagerBase
    {
        #region Properties
        /// <summary>
        /// Casts the shared mEntity to this screen's entity type; with the `as` cast, it yields
        /// null if another entity type is bound.
        /// </summary>
        public BilancioRiclassificatoEntity Entity
        {
            get { return mEntity as BilancioRiclassificatoEntity; }
        }

        public ControlDescriptor DateEsercizioPrecedente { get; protected set; }
        public ControlDescriptor DataInizioPeriodo { get; protected set; }
        public ControlDescriptor DataInizioEsercizioPrecedente { get; protected set; }
        public ChecklistControlDescriptor TipoPrimeNote { get; protected set; }
        public ControlDescriptor SalvaElaborazione { get; protected set; }
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }
        #endregion

        /// <summary>
        /// Created in OnInit and kept for the manager's life; its AlbeTor is the argument of every
        /// AlbeTorCommon lookup here.
        /// </summary>
        protected ReportCommand mServerCommand;

        public BilancioRiclassificatoManager()
        { }

        #region UIManagerBase implementation
        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            // The ConservazioneSostitutiva control stays read-only unless that module passes
            // LicenseHelper.IsEnabled.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(Enum.ModuliGestionali.ConservazioneSostitutiva);
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The previous-year dates are editable only when the loaded reclassification is
            // comparative.
            DateEsercizioPrecedente.IsReadOnly = !Entity.RiclassificazioneBilancioEDI.Comparato;

            // The list is cleared before the license check, so the hidden set is rebuilt on every
            // load instead of accumulating.
            TipoPrimeNote.HiddenValues.Clear();
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.PrimeNoteProvvisorie))
            {
                TipoPrimeNote.HiddenValues.Add("PrimeNoteProvvisorie");
            }

            // Applies the interim (Infrannuale) locks and date adjustments to the freshly loaded
            // data.
            ImpostaInfrannuale();
            // When the entity comes from a historicized balance card, saving the processing is
            // locked.
            SalvaElaborazione.IsReadOnly = Entity.DaCardBilancioStoricizzato;
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "IdBilancioRiclassificato":
                    // Reads the reclassification chosen by the new id and copies it into the
                    // entity only when IsValid; both previous-year date controls follow its
                    // Comparato flag.
                    RiclassificazioneBilancio RiclassificazioneBilancio = AlbeTorCommon.GetRiclassificazioneBilancio(mServerCommand.AlbeTor, Entity.IdBilancioRiclassificato);
                    if (RiclassificazioneBilancio.IsValid)
                    {
                        Entity.SetBilancio(RiclassificazioneBilancio);
                        DateEsercizioPrecedente.IsReadOnly = !Entity.RiclassificazioneBilancioEDI.Comparato;
                        DataInizioEsercizioPrecedente.IsReadOnly = !Entity.RiclassificazioneBilancioEDI.Comparato;
                    }
                    else
                    {
                        // With no valid reclassification, both previous-year date controls are
                        // locked.
                        DateEsercizioPrecedente.IsReadOnly = true;
                        DataInizioEsercizioPrecedente.IsReadOnly = true;
                    }
                    // Runs whether or not the lookup succeeded.
                    Entity.ImpostaDate();
                    break;
                case "Infrannuale":
                    ImpostaInfrannuale();
                    break;
                case "DettaglioConti":
                    DateEsercizioPrecedente.IsReadOnly = !Entity.RiclassificazioneBilancioEDI.Comparato;
                    // This control is also locked in interim mode, as in ImpostaInfrannuale.
                    DataInizioEsercizioPrecedente.IsReadOnly = Entity.Infrannuale || !Entity.RiclassificazioneBilancioEDI.Comparato;
                    Entity.ImpostaDate();
                    // Turning account detail on or off clears the save flag and the description,
                    // and SalvaElaborazione is locked while DettaglioConti is true.
                    Entity.SalvaBilancio = false;
                    Entity.Descrizione = string.Empty;
                    SalvaElaborazione.IsReadOnly = Entity.DettaglioConti;
                    break;
                case "DataCompetenzaECAl":
                    if (Entity.Infrannuale)
                    {
                        // In interim mode the start date is not free: it becomes DataInizio of the
                        // esercizio that contains the new end date.
                        Entity.DataCompetenzaECDal = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaECAl).DataInizio;
                    }
                    Entity.ImpostaDate();
                    break;
                case "DataCompetenzaECDal":
                    // The esercizio that contains the new start date is stored on the entity
                    // before the dates are recomputed.
                    Esercizio esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaECDal);
                    Entity.SetEsercizio(esercizio);
                    Entity.ImpostaDate();
                    break;
            }
        }
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // PreviewNew and Conservation are mutually exclusive:
                // AbilitaConservazioneSostitutiva enables exactly one of them.
                case "PreviewNew": return !Entity.AbilitaConservazioneSostitutiva;
                case "Conservation": return Entity.AbilitaConservazioneSostitutiva;
                default:
                    return base.OnAllowAction(action);
            }
        }
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "PreviewNew":
                    {
                        // Starting a PreviewNew locks the ConservazioneSostitutiva control before
                        // the base action checks run.
                        ConservazioneSostitutiva.IsReadOnly = true;
                        return base.OnBeforeAction(action);
                    }
                default:
                    return base.OnBeforeAction(action);
            }
        }
        #endregion

        /// <summary>
        /// Interim mode locks the period start and the previous-year start. Unless the entity comes
        /// from a historicized card, it moves the start to the esercizio start of the end date. The
        /// start is read before DataCompetenzaECAl is passed through DateUtility.UltimoGiornoMese,
        /// so it uses the unadjusted end date.
        /// </summary>
        private void ImpostaInfrannuale()
        {
            DataInizioPeriodo.IsReadOnly = Entity.Infrannuale;
            DataInizioEsercizioPrecedente.IsReadOnly = Entity.Infrannuale || !Entity.RiclassificazioneBilancioEDI.Comparato;
            if (Entity.Infrannuale && !Entity.DaCardBilancioStoricizzato)
            {
                Entity.DataCompetenzaECDal = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaECAl).DataInizio;
                Entity.DataCompetenzaECAl = DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl);
                Entity.ImpostaDate();
            }
        }

    }


}
