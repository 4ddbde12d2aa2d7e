/*
 * Drives the CRM parameters card. OnInit binds each code control to the lookup view it browses and
 * attaches filters that narrow some lookups by values already on the entity; OnDataLoaded and
 * OnDataChanged then keep the control state in step with the data. Product defaults form a chain
 * of tipologia, famiglia and classe. The browser filters restrict each level by the one above, and
 * OnDataChanged clears the lower levels when an upper one is blanked. The opportunity-state
 * lookups switch between two views depending on whether a pipeline is chosen, and four
 * activity-management flags decide which label controls are editable.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;

namespace Pellarex.Anagrafiche
{
    public class ParametriCRMManager : UIManagerBase
    {
        protected CardCommand mServerCommand;
        public ParametriCRMManager()
        {
        }

        public ParametriCRMEntity Entity
        {
            // Uses as, so Entity is null when mEntity is not a ParametriCRMEntity; the handlers
            // below dereference it without a check.
            get { return mEntity as ParametriCRMEntity; }
        }

        public ControlDescriptor ReadOnly { get; protected set; }
        public CodeControlDescriptor Etichette { get; protected set; }
        public CodeControlDescriptor EtichetteCicloAttivo { get; protected set; }
        public CodeControlDescriptor EtichetteCicloPassivo { get; protected set; }
        public CodeControlDescriptor EtichetteContabilita { get; protected set; }
        public CodeControlDescriptor OperatoreGenerico { get; protected set; }
        public CodeControlDescriptor Precompilazione { get; protected set; }
        public CodeControlDescriptor TipologiaProdotto { get; protected set; }
        public CodeControlDescriptor FamigliaProdotto { get; protected set; }
        public CodeControlDescriptor ClasseProdotto { get; protected set; }
        public CodeControlDescriptor ServizioDirittoChiamata { get; protected set; }

        public CodeControlDescriptor ServizioViaggio { get; protected set; }
        public CodeControlDescriptor ServizioIntervento { get; protected set; }
        public ControlDescriptor ServizioInterventoAttivo { get; protected set; }
        public CodeControlDescriptor ServizioManutenzione { get; protected set; }
        public CodeControlDescriptor StatoOpportunita { get; protected set; }
        public CodeControlDescriptor IdPipeline { get; protected set; }
        public CodeControlDescriptor StatoOpportunitaDefault { get; protected set; }
        public CodeControlDescriptor IdPipelineDefault { get; protected set; }
        public CodeControlDescriptor StatoAttivitaDefault { get; protected set; }
        public CodeControlDescriptor EtichetteOpportunita { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            // This control is locked here, and nothing else in the class changes it.
            ReadOnly.IsReadOnly = true;
            // All five label controls browse the same Etichette view; four of them are
            // additionally gated by flags in ImpostaAbilitazioneEtichetteDocumenti.
            Etichette.ViewName = "Etichette";
            EtichetteCicloAttivo.ViewName = "Etichette";
            EtichetteCicloPassivo.ViewName = "Etichette";
            EtichetteContabilita.ViewName = "Etichette";
            OperatoreGenerico.ViewName = "OperatoriCalendario";
            Precompilazione.ViewName = "PrecompilazioneAttivitaTicket";
            TipologiaProdotto.ViewName = "TipologieProdotti";
            FamigliaProdotto.ViewName = "Famiglie";
            // The filter runs when the lookup is browsed, so it reads the entity's current
            // TipologiaProdottoDefault each time.
            FamigliaProdotto.BrowserFilter = FamigliaProdotto_BrowserFilter;
            ClasseProdotto.ViewName = "ClasseArticoli";
            ClasseProdotto.BrowserFilter = ClasseProdotto_BrowserFilter;
            ServizioDirittoChiamata.ViewName = "AnagraficaServizi";

            ServizioViaggio.ViewName = "AnagraficaServizi";
            ServizioIntervento.ViewName = "AnagraficaServizi";
            ServizioManutenzione.ViewName = "AnagraficaServizi";
            StatoOpportunita.ViewName = "StatiOpportunita";
            StatoOpportunita.BrowserFilter = StatoOpportunita_BrowserFilter;
            IdPipeline.ViewName = "Pipeline";
            StatoOpportunitaDefault.ViewName = "StatiOpportunita";
            StatoOpportunitaDefault.BrowserFilter = StatoOpportunitaDefault_BrowserFilter;
            IdPipelineDefault.ViewName = "Pipeline";
            StatoAttivitaDefault.ViewName = "StatiAttivita";
            EtichetteOpportunita.ViewName = "Etichette";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Label enablement and the two state views are not stored, so they are recomputed from
            // the freshly loaded entity. The StatiOpportunita view set in OnInit is replaced by
            // StatiOpportunitaRighe whenever the matching pipeline id is non-zero.
            ImpostaAbilitazioneEtichetteDocumenti();
            if (Entity.IdPipeline != 0)
            {
                StatoOpportunita.ViewName = "StatiOpportunitaRighe";
            }
            else
            {
                StatoOpportunita.ViewName = "StatiOpportunita";
            }
            if (Entity.IdPipelineDefault != 0)
            {
                StatoOpportunitaDefault.ViewName = "StatiOpportunitaRighe";
            }
            else
            {
                StatoOpportunitaDefault.ViewName = "StatiOpportunita";
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "GestioneAttivitaContabilita":
                case "GestioneAttivitaOpportunita":
                case "GestioneAttivitaDocumentiVendita":
                case "GestioneAttivitaDocumentiAcquisto":
                    ImpostaAbilitazioneEtichetteDocumenti();
                    break;
                case "ModalitaRicercaAnagrafica":
                case "PrecisioneFullText":
                    // Handled on both property changes. Choosing ChiavePrimaria zeroes the
                    // precision, and a precision entered while in ChiavePrimaria is reset to 0
                    // again.
                    if (Entity.ModalitaRicercaAnagrafica == PrecisioneRicercaAnagrafica.ChiavePrimaria)
                        Entity.PrecisioneFullText = 0;
                    break;
                case "TipologiaProdottoDefault":
                    // Blanking the tipologia also blanks famiglia and classe, since their lookups
                    // are filtered by the level above. A non-blank change leaves them as they are.
                    if (string.IsNullOrWhiteSpace(Entity.TipologiaProdottoDefault))
                    {
                        Entity.FamigliaDefault = string.Empty;
                        Entity.ClasseArticoloDefault = string.Empty;
                    }
                    break;
                case "FamigliaDefault":
                    if (string.IsNullOrWhiteSpace(Entity.FamigliaDefault))
                        Entity.ClasseArticoloDefault = string.Empty;
                    break;
                case "ServizioIntervento":
                    // With no intervention service, AddebitaCostoOrarioServizioIntervento is
                    // forced false and ServizioInterventoAttivo is locked. Choosing any service
                    // only unlocks the control and leaves the flag's value untouched.
                    if (string.IsNullOrWhiteSpace(Entity.ServizioIntervento))
                    {
                        Entity.AddebitaCostoOrarioServizioIntervento = false;
                        ServizioInterventoAttivo.IsReadOnly = true;
                    }
                    else
                    {
                        ServizioInterventoAttivo.IsReadOnly = false;
                    }
                    break;
                case "IdPipeline":
                    if (Entity.IdPipeline != 0)
                    {
                        StatoOpportunita.ViewName = "StatiOpportunitaRighe";
                    }
                    else
                    {
                        StatoOpportunita.ViewName = "StatiOpportunita";
                    }
                    // The selected state is reset to 0 on every pipeline change, including a
                    // switch between two non-zero pipelines, so a state picked under the old
                    // pipeline is not kept.
                    Entity.IdStatoOpportunita = 0;
                    break;
                case "IdPipelineDefault":
                    if (Entity.IdPipelineDefault != 0)
                    {
                        StatoOpportunitaDefault.ViewName = "StatiOpportunitaRighe";
                    }
                    else
                    {
                        StatoOpportunitaDefault.ViewName = "StatiOpportunita";
                    }
                    // Same rule as for IdPipeline, applied to the default pipeline and default
                    // state pair.
                    Entity.IdStatoOpportunitaDefault = 0;
                    break;
            }
        }

        #region Evento_ButtonClick

        private void FamigliaProdotto_BrowserFilter(BrowserFilterArg arg)
        {
            // With no default tipologia this handler adds no condition, so the family lookup is
            // not narrowed by tipologia.
            if (!string.IsNullOrWhiteSpace(Entity.TipologiaProdottoDefault))
            {
                arg.Filters.Add(new DataParameter("CodTipologiaProdotto", "CodTipologiaProdotto", "MAGFamiglie", DataType.String, Operator.Equal, Entity.TipologiaProdottoDefault));
            }
        }

        private void ClasseProdotto_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.FamigliaDefault))
            {
                // ForceWherePattern combines the parameters by their names (the first
                // DataParameter argument), so every name in the pattern must match an Add call.
                // The two validity parameters are added after the if/else, so they are present in
                // both branches.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND CodFamiglia";
                arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.FamigliaDefault));
            }
            else
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
            }
            // FineValidita keeps classes whose end date is after the application date, and
            // FineValiditaNulla tests the same FineValidita column for null. ORed by the pattern,
            // they pass classes still valid at UserContext.Current.DataApplicazione.
            arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
            arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Equal, null));
        }

        public void StatoOpportunita_BrowserFilter(BrowserFilterArg arg)
        {
            // Pipeline 0 means none is chosen, so no filter is added, matching the
            // StatiOpportunita view selected for that case.
            if (Entity.IdPipeline != 0)
            {
                arg.Filters.Add(new DataParameter("Pipeline", "IdPipeline", "CRMPipelineRighe", DataType.Int, Operator.Equal, Entity.IdPipeline));
            }
        }

        public void StatoOpportunitaDefault_BrowserFilter(BrowserFilterArg arg)
        {
            // Same filter as StatoOpportunita_BrowserFilter, but keyed on IdPipelineDefault.
            if (Entity.IdPipelineDefault != 0)
            {
                arg.Filters.Add(new DataParameter("Pipeline", "IdPipeline", "CRMPipelineRighe", DataType.Int, Operator.Equal, Entity.IdPipelineDefault));
            }
        }
        #endregion

        /// <summary>
        /// Maps each flag to a label control: vendita to CicloAttivo, acquisto to CicloPassivo,
        /// contabilità to Contabilita and opportunità to Opportunita. Any value other than true
        /// locks the control. Called on load and whenever one of the four flags changes.
        /// </summary>
        private void ImpostaAbilitazioneEtichetteDocumenti()
        {
            if (Entity.GestioneAttivitaDocumentiVendita == true)
            {
                EtichetteCicloAttivo.IsReadOnly = false;
            }
            else
            {
                EtichetteCicloAttivo.IsReadOnly = true;
            }
            if (Entity.GestioneAttivitaDocumentiAcquisto == true)
            {
                EtichetteCicloPassivo.IsReadOnly = false;
            }
            else
            {
                EtichetteCicloPassivo.IsReadOnly = true;
            }
            if (Entity.GestioneAttivitaContabilita == true)
            {
                EtichetteContabilita.IsReadOnly = false;
            }
            else
            {
                EtichetteContabilita.IsReadOnly = true;
            }
            if (Entity.GestioneAttivitaOpportunita == true)
            {
                EtichetteOpportunita.IsReadOnly = false;
            }
            else
            {
                EtichetteOpportunita.IsReadOnly = true;
            }
        }
    }
}
