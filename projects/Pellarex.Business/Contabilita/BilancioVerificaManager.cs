/*
 * Drives the trial balance screen, mapping field edits to control locks and derived entity values:
 * detail level and maximum level, interim period dates, comparative previous-year dates, and which
 * report options are read-only. Accounts are picked either by a code range or by checking rows in
 * a plan-of-accounts tree. Checking a row cascades to its children and parents, and
 * ContiSelezionati is then rebuilt. Before a preview runs, CheckLunghezzaConti rejects a selection
 * whose joined codes are too long. OnInit must run first, because mServerCommand supplies the
 * AlbeTor used for esercizio lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
    public class BilancioVerificaManager : UIManagerBase
    {
        #region Properties
        /// <summary>
        /// Created in OnInit; ImpostaInfrannuale, ImpostaDateEsercizioPrecedente and several date
        /// edits read AlbeTor from it.
        /// </summary>
        protected ReportCommand mServerCommand;

        public BilancioVerificaCommonEntity Entity
        {
            get { return mEntity as BilancioVerificaCommonEntity; }
        }
        public ControlDescriptor DatePeriodo { get; protected set; }
        public RadiolistControlDescriptor Ordinamento { get; protected set; }
        public ChecklistControlDescriptor OpzioniReport { get; protected set; }
        public ChecklistControlDescriptor TipologiaPrimaNota { get; protected set; }
        public CodeControlDescriptor CodConto { get; protected set; }
        public CodeControlDescriptor MovimentiContabili { get; protected set; }
        public ControlDescriptor NumeroLivello { get; protected set; }
        public ControlDescriptor DateCompetenzaPEDal { get; protected set; }
        public ControlDescriptor DateCompetenzaPEAl { get; protected set; }
        public TreeViewControlDescriptor Albero { get; protected set; }
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }
        #endregion

        private const string TIPO_MOVIMENTO_APERTURE = "1";

        public BilancioVerificaManager()
        { }

        #region UIManagerBase implementation
        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            // The account code field browses the PianoDeiConti view, and the movement field
            // browses the TipiMovimentiContabili view.
            CodConto.ViewName = "PianoDeiConti";
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            MovimentiContabili.ViewName = "TipiMovimentiContabili";
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(Enum.ModuliGestionali.ConservazioneSostitutiva);
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            CodConto.Mask = Entity.MaskConto;
            // ContiNonMovimentati is always read-only on this screen.
            OpzioniReport.ReadonlyValues.Add("ContiNonMovimentati");

            // The customer/supplier detail option is offered only at detail level 3, matching the
            // LivelloDettaglio handling in OnDataChanged.
            if (Entity.LivelloDettaglio != 3)
            {
                OpzioniReport.ReadonlyValues.Add("DettaglioClientiFornitori");
            }
            // The level number starts locked; the LivelloDettaglio handler unlocks it only for
            // level 2.
            NumeroLivello.IsReadOnly = true;

            // The list is cleared first, so a reload starts from an empty hidden set; without the
            // license, the values -1 and 1 are hidden.
            TipologiaPrimaNota.HiddenValues.Clear();
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.PrimeNoteProvvisorie))
            {
                TipologiaPrimaNota.HiddenValues.Add(-1);
                TipologiaPrimaNota.HiddenValues.Add(1);
            }
            ImpostaInfrannuale();
            // Previous-year date controls are editable only for a comparative balance; this runs
            // after ImpostaInfrannuale and overrides its lock on DateCompetenzaPEDal.
            DateCompetenzaPEDal.IsReadOnly = !Entity.Comparato;
            DateCompetenzaPEAl.IsReadOnly = !Entity.Comparato;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // PreviewNew and Conservation are mutually exclusive, chosen by
                // AbilitaConservazioneSostitutiva.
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
                case "Preview":
                    // Both preview actions go through the account-length check instead of the base
                    // checks; PreviewNew also locks the ConservazioneSostitutiva control first.
                    return CheckLunghezzaConti();

                case "PreviewNew":
                    {
                        ConservazioneSostitutiva.IsReadOnly = true;
                        return CheckLunghezzaConti();
                    }
                default:
                    return base.OnBeforeAction(action);
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoConti":
                    {
                        // Customer/supplier detail is available only for closing or reclassified
                        // accounts; for other types the option is locked and its value is reset to
                        // false.
                        if (Entity.TipoConti == TipoBilancioConto.ContiChiusura
                            || Entity.TipoConti == TipoBilancioConto.ContiRiclassificati)
                        {
                            OpzioniReport.ReadonlyValues.Remove("DettaglioClientiFornitori");
                        }
                        else
                        {
                            OpzioniReport.ReadonlyValues.Add("DettaglioClientiFornitori");
                            Entity.DettaglioClientiFornitori = false;
                        }
                        break;
                    }
                case "LivelloDettaglio":
                    // Level 3 sets MaxLivello one past the plan depth (a 4-level plan gives 5) and
                    // reopens customer/supplier detail. Any other level locks that option and
                    // clears it.
                    if (Entity.LivelloDettaglio == 3)
                    {
                        Entity.MaxLivello = (short)(Entity.NumeroLivelliPianoConti + 1);
                        Entity.NumeroLivello = 0;
                        OpzioniReport.ReadonlyValues.Remove("DettaglioClientiFornitori");
                    }
                    else
                    {
                        OpzioniReport.ReadonlyValues.Add("DettaglioClientiFornitori");
                        Entity.DettaglioClientiFornitori = false;
                    }
                    // Level 1 caps MaxLivello at 1; only level 2 lets the user type NumeroLivello,
                    // which the next case copies into MaxLivello.
                    if (Entity.LivelloDettaglio == 1)
                    {
                        Entity.MaxLivello = 1;
                        Entity.NumeroLivello = 0;
                    }
                    NumeroLivello.IsReadOnly = !(Entity.LivelloDettaglio == 2);
                    break;
                case "NumeroLivello":
                    Entity.MaxLivello = Entity.NumeroLivello;
                    break;
                case "EscludiChiusure":
                    // When closings are excluded, the accounting movement filter is locked.
                    MovimentiContabili.IsReadOnly = Entity.EscludiChiusure; break;
                case "Infrannuale":
                    ImpostaInfrannuale();
                    break;
                case "DataAl":
                    if (Entity.Infrannuale)
                    {
                        // In interim mode, a new end date moves DataInizioEsercizio and DataDal to
                        // the start of the esercizio that contains it.
                        Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataAl).DataInizio;
                        Entity.DataDal = Entity.DataInizioEsercizio;
                    }

                    break;
                case "Comparato":
                    DateCompetenzaPEDal.IsReadOnly = !Entity.Comparato;
                    DateCompetenzaPEAl.IsReadOnly = !Entity.Comparato;
                    // SoloSaldiConti is forced true only for a comparative customer balance and
                    // false otherwise; while Comparato is set, the option is locked so the user
                    // cannot override it.
                    Entity.SoloSaldiConti = Entity.Comparato && Entity.TipoBilancio == TipoBilancio.Clienti;
                    if (Entity.Comparato)
                    {
                        ImpostaDateEsercizioPrecedente();

                        OpzioniReport.ReadonlyValues.Add("SoloSaldiConti");
                    }
                    else
                    {
                        // Leaving comparative mode resets both previous-year dates to
                        // DBHelper.NullDateValue.
                        Entity.DataCompetenzaPEDal = DBHelper.NullDateValue;
                        Entity.DataCompetenzaPEAl = DBHelper.NullDateValue;

                        OpzioniReport.ReadonlyValues.Remove("SoloSaldiConti");
                    }
                    break;
                case "DataCompetenzaPEAl":
                    if (Entity.Infrannuale)
                    {
                        // In interim mode, the previous-year start follows the esercizio of the
                        // previous-year end date.
                        Entity.DataCompetenzaPEDal = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCompetenzaPEAl).DataInizio;
                    } break;
                case "ContoDal":
                case "ContoAl":
                    // Range and tree are alternatives: the tree locks as soon as either bound
                    // holds a non-blank code.
                    Albero.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.ContoDal) || !string.IsNullOrWhiteSpace(Entity.ContoAl);
                    break;
            }
        }

        /// <summary>
        /// Prefers the real bounds of the esercizio before the one that contains DataDal. If either
        /// esercizio lookup is not valid, it shifts DataDal and DataAl back by one year each
        /// instead.
        /// </summary>
        private void ImpostaDateEsercizioPrecedente()
        {
            Esercizio Esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataDal);
            if (Esercizio.IsValid && Esercizio.EsercizioPrecedente.IsValid)
            {
                Entity.DataCompetenzaPEDal = Esercizio.EsercizioPrecedente.DataInizio;
                Entity.DataCompetenzaPEAl = Esercizio.EsercizioPrecedente.DataFine;
            }
            else
            {
                Entity.DataCompetenzaPEDal = Entity.DataDal.AddYears(-1);
                Entity.DataCompetenzaPEAl = Entity.DataAl.AddYears(-1);
            }
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Only IsChecked edits on tree rows are handled; the cascade runs inside
            // RunWithoutNotification.
            if (e.Property == "IsChecked")
            {
                RunWithoutNotification(() => RigaAlbero_CheckedChanged((RigaPianoConti)e.CurrentItem));
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty list when the selection passes. If the comma-joined codes exceed 8000
        /// characters, it unchecks every row, empties the selection and returns a warning. Example:
        /// 1000 seven-character codes join to 7000 + 999 = 7999 characters and pass, while 1001
        /// codes join to 8007 and are rejected.
        /// </summary>
        private MessageList CheckLunghezzaConti()
        {
            MessageList messages = new MessageList();
            if (Entity.ContiSelezionati != null && Entity.ContiSelezionati.Count > 0)
            {
                if (string.Join(",", Entity.ContiSelezionati).Length > 8000)
                {
                    if (Entity.RigheConti != null)
                        Entity.RigheConti.ToList().ForEach(a => a.IsChecked = false);
                    Entity.ContiSelezionati = new List<string>();
                    // The list was just emptied, so this unlocks CodConto again.
                    CodConto.IsReadOnly = Entity.ContiSelezionati.Count > 0;
                    messages.Add(new MessageItem("Attenzione, il numero di conti selezionato supera il limite massimo consentito. Utilizzare la selezione da Conto a Conto.", -1, MessageType.Warning));
                }
            }
            return messages;
        }

        /// <summary>
        /// Cascades the check state to the row's children, then sets or removes it on its parents.
        /// ContiSelezionati is then rebuilt from all checked rows rather than patched, so it always
        /// matches the tree.
        /// </summary>
        private void RigaAlbero_CheckedChanged(RigaPianoConti riga)
        {
            UtilityContabilita.GestisciAlberoCheckFigli(riga, Entity.RigheConti);
            if (riga.IsChecked)
            {
                UtilityContabilita.ImpostaAlberoCheckPadri(riga, Entity.RigheConti);
            }
            else
            {
                UtilityContabilita.RimuoviAlberoCheckPadri(riga, Entity.RigheConti);
            }

            Entity.ContiSelezionati = new List<string>();

            foreach (RigaPianoConti rigRiga in Entity.RigheConti.Where(a => a.IsChecked == true).ToList())
            {
                Entity.ContiSelezionati.Add(rigRiga.Conto);
            }

            // A tree selection locks the single-code field, keeping the two ways of choosing
            // accounts apart.
            CodConto.IsReadOnly = Entity.ContiSelezionati.Count > 0;
        }

        private void ImpostaInfrannuale()
        {
            // Interim mode locks the period and forces numeric ordering, because the start date
            // and order are derived here.
            DatePeriodo.IsReadOnly = Entity.Infrannuale;
            Ordinamento.IsReadOnly = Entity.Infrannuale;
            if (Entity.Infrannuale)
            {
                Entity.Ordinamento = TipoOrdinamento.ConContiNumerici;

                // DataDal is set from the esercizio of the unadjusted DataAl, before DataAl itself
                // is passed through DateUtility.UltimoGiornoMese.
                Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataAl).DataInizio; ;
                Entity.DataDal = Entity.DataInizioEsercizio;
                Entity.DataAl = DateUtility.UltimoGiornoMese(Entity.DataAl);
                if (Entity.Comparato)
                {
                    // Infrannuale is true in this branch, so the previous-year start is locked and
                    // recomputed from the esercizio before the one that contains DataDal.
                    DateCompetenzaPEDal.IsReadOnly = Entity.Infrannuale;
                    ImpostaDateEsercizioPrecedente();
                }
            }
            else
            {
                // Leaving interim mode only unlocks the previous-year start when the balance is
                // comparative; the dates themselves are left as they are.
                if (Entity.Comparato)
                {
                    DateCompetenzaPEDal.IsReadOnly = false;
                }
            }
        }
    }
}
