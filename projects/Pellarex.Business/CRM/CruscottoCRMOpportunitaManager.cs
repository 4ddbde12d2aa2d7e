/*
 * Runs an opportunity dashboard screen. OnInit creates the server command and binds lookup views,
 * browser filters and row-change handlers to the control descriptors. OnDataLoaded fills the
 * entity from the opening parameters and hides some combo values. OnDataChanged keeps subject
 * type, subject id, the prefixed unique code, the opportunity and the pipeline state consistent
 * with each other. OnAction refreshes through the server command or opens a card for the current
 * row of one of the three detail lists. The browser filters read the shared Entity when a lookup
 * opens, so they reflect the selections made up to that moment.
 */
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;
using Pellarex.Common;

namespace Pellarex.CRM
{
    public class CruscottoCRMOpportunitaManager : UIManagerBase
    {

        #region Attributi
        /// <summary>
        /// Created in OnInit. It carries the Refresh action to the server, and its AlbeTor is
        /// passed to AlbeTorCRM.GetOpportunita when an opportunity is picked.
        /// </summary>
        protected DataViewCommand mServerCommand;
        #endregion

        #region Costruttori/Distruttori
        public CruscottoCRMOpportunitaManager()
            : base()
        {


        }
        #endregion

        #region implementazione proprietà
        /// <summary>
        /// Typed view of mEntity. The cast throws InvalidCastException if the base holds an entity
        /// of another type.
        /// </summary>
        public CruscottoCRMOpportunitaEntity Entity
        {
            get
            {
                return (CruscottoCRMOpportunitaEntity)mEntity;
            }
        }

        public ComboControlDescriptor ComboTipoAnagrafica { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor Opportunita { get; protected set; }
        public CodeControlDescriptor StatoOpportunita { get; protected set; }
        public ListViewControlDescriptor DettaglioAttivita { get; protected set; }
        public ListViewControlDescriptor DettaglioOpportunita { get; protected set; }
        public ListViewControlDescriptor DettaglioOpportunitaDocumenti { get; protected set; }
        public ComboControlDescriptor TipoGrafico { get; protected set; }
        public ControlDescriptor NoteAttivita { get; protected set; }
        public CodeControlDescriptor IdPipeline { get; protected set; }
        public CodeControlDescriptor TipologiaOpportunita { get; protected set; } 
        #endregion


        #region Serivces Impl       
        /// <summary>
        /// Wires every descriptor before the screen is used. The handlers assigned here are what
        /// later make OnDataChanged, the browser filters and the row-change events work together.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<DataViewCommand>();


            this.Opportunita.ViewName = "Opportunita";
            this.Opportunita.BrowserFilter = Opportunita_BrowserFilter;

            this.StatoOpportunita.ViewName = "StatiOpportunita";
            this.StatoOpportunita.BrowserFilter = StatoOpportunita_BrowserFilter;

            this.NoteAttivita.IsReadOnly = true;

            this.DettaglioOpportunita.AllowFilterBar = true;
            this.DettaglioAttivita.AllowFilterBar = true;
            this.DettaglioOpportunitaDocumenti.AllowFilterBar = true;

            this.DettaglioAttivita.CurrentPositionChanged = DettaglioAttivita_CurrentPositionChanged;

            this.DettaglioOpportunita.CurrentPositionChanged = DettaglioOpportunita_CurrentPositionChanged;
            // The subject lookup combines a start routine from UIUtility with
            // IdAnagrafica_BrowserFilter, so the selected type narrows the rows it offers.
            this.IdAnagrafica.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
            this.IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            this.IdAnagrafica.ViewName = "ClientiFornitoriLead";
            this.IdPipeline.ViewName = "Pipeline";
            this.TipologiaOpportunita.ViewName = "TipologieOpportunita";
        }


        /// <summary>
        /// Runs the base load first, then overrides type, subject and dates with the caller's
        /// parameters when they are given. The hidden combo values are added on every load, whether
        /// or not parameters were passed.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (ClientParam != null)
            {
                // A ClientParam of any other type makes this cast throw InvalidCastException.
                ParametriAperturaCruscottoAttivitaOpportunita parametri = (ParametriAperturaCruscottoAttivitaOpportunita)ClientParam;

                Entity.TipoAnagrafica = (TipoAnagraficaClienteFornitoreLeads)parametri.TipoAnagrafica;
                Entity.IdAnagrafica = parametri.IdAnagrafica;

                // Builds the unique code that OnDataChanged later parses back, for example Cliente
                // with id 42 gives "C42" and Lead with id 7 gives "L7". Other types and an id of 0
                // leave CodiceUnivoco as it was.
                if (Entity.IdAnagrafica != 0)
                {
                    switch (Entity.TipoAnagrafica)
                    {
                        case TipoAnagraficaClienteFornitoreLeads.Cliente:
                            Entity.CodiceUnivoco = "C" + Entity.IdAnagrafica.ToString();
                            break;

                        case TipoAnagraficaClienteFornitoreLeads.Lead:
                            Entity.CodiceUnivoco = "L" + Entity.IdAnagrafica.ToString();
                            break;
                    }
                }

                Entity.DataInizio = parametri.DataInizio;
                Entity.DataFine = parametri.DataFine;
            }

            ImpostaTipoGrafico();
            ImpostaTipoAnagrafica();
        }

        /// <summary>
        /// Narrows the opportunity lookup to the chosen subject. The type is filtered only for
        /// Cliente or Lead, so with Tutti every type is listed.
        /// </summary>
        private void Opportunita_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdAnagrafica != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }

            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente || Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
            {
                arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
            }
        }

        /// <summary>
        /// Shows the description of the activity under the cursor in the read-only notes box. When
        /// no activity row is current, the box is cleared.
        /// </summary>
        private void DettaglioAttivita_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaAttivitaCruscotto rigaAttivta;

            rigaAttivta = arg.CurrentItem as RigaAttivitaCruscotto;

            if (rigaAttivta != null)
            {
                this.Entity.NoteAttivita = rigaAttivta.Description;
            }
            else
            {
                this.Entity.NoteAttivita = string.Empty;
            }
        }
        /// <summary>
        /// Moving in the opportunity list clears the notes, so the box only ever shows text from
        /// the activity list.
        /// </summary>
        private void DettaglioOpportunita_CurrentPositionChanged(CurrentPositionArg arg)
        {
            this.Entity.NoteAttivita = string.Empty;
        }

        /// <summary>
        /// With a pipeline chosen, states are limited to that pipeline's rows, which matches the
        /// "StatiOpportunitaRighe" view set in OnDataChanged. Aperte keeps only states whose
        /// ChiudiOpportunita is false, and Chiuse only those where it is true. Any other value adds
        /// no state filter.
        /// </summary>
        private void StatoOpportunita_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdPipeline != 0)
            {
                arg.Filters.Add(new DataParameter("Pipeline", "IdPipeline", "CRMPipelineRighe", DataType.Int, Operator.Equal, Entity.IdPipeline));
            }

            switch (Entity.TipoStatoOpportunita)
            {
                case TipoStatoOpportunita.Aperte:
                    arg.Filters.Add(new DataParameter("ChiudiOpportunita", "ChiudiOpportunita", "CRMStatoOpportunita", DataType.Boolean, Operator.Equal, false));
                    break;

                case TipoStatoOpportunita.Chiuse:
                    arg.Filters.Add(new DataParameter("ChiudiOpportunita", "ChiudiOpportunita", "CRMStatoOpportunita", DataType.Boolean, Operator.Equal, true));
                    break;
            }
        }

        /// <summary>
        /// A specific type gives an equality filter. Tutti instead shows every subject except
        /// suppliers, so the lookup offers the same set as the visible combo values.
        /// </summary>
        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.Tutti)
            {
                arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDViewClientiLeadFornitori", DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDViewClientiLeadFornitori", DataType.Int, Operator.NotEqual, TipoAnagraficaClienteFornitoreLeads.Fornitore));
            }
        }

        /// <summary>
        /// Keeps dependent fields in step with the property that changed. Properties not listed
        /// here are ignored.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            string codiceAnagrafica = "";
            int idAnagrafica;

            switch (e.Property)
            {
                case "TipoAnagrafica":
                    // Changing the type invalidates the chosen subject, its opportunity and its
                    // code, and it decides whether the opportunity field can be edited.
                    Entity.IdAnagrafica = 0;
                    Entity.IdOpportunita = 0;
                    Entity.CodiceUnivoco = "";
                    ImpostaAbilitazioneOpportunita();

                    break;

                case "IdAnagrafica":
                    // Choosing a different subject drops an opportunity that may belong to the
                    // previous one. Clearing the subject keeps the opportunity.
                    if (Entity.IdAnagrafica != 0)
                    {
                        Entity.IdOpportunita = 0;
                    }
                    break;

                case "IdOpportunita":
                    if (Entity.IdOpportunita != 0)
                    {
                        Opportunita opportunita;

                        // Takes type and subject from the selected opportunity, so picking an
                        // opportunity first fills in its owner.
                        opportunita = AlbeTorCRM.GetOpportunita(mServerCommand.AlbeTor, Entity.IdOpportunita);
                        Entity.TipoAnagrafica = opportunita.TipoAnagrafica;
                        // The intermediate 0 makes the next assignment differ from the current
                        // value even when the opportunity belongs to the subject already selected.
                        Entity.IdAnagrafica = 0;
                        Entity.IdAnagrafica = opportunita.IdAnagrafica;
                    }
                    break;

                case "IdPipeline":
                    // A state chosen for another pipeline may not exist in the new one, so the
                    // state is reset before the view is switched.
                    Entity.IdStatoOpportunita = 0;

                    if (Entity.IdPipeline != 0)
                    {
                        this.StatoOpportunita.ViewName = "StatiOpportunitaRighe";
                    }
                    else
                    {
                        this.StatoOpportunita.ViewName = "StatiOpportunita";
                    }
                    break;

                // Parses the code built in OnDataLoaded: the first character is the type and the
                // rest is the id. For example "L17" sets IdAnagrafica 17 and type Lead. With "C"
                // alone the rest is empty, TryParse fails and nothing changes. A prefix other than
                // C or L sets the id but leaves the type as it was.
                case nameof(Entity.CodiceUnivoco):
                    if (!string.IsNullOrWhiteSpace(Entity.CodiceUnivoco))
                    {
                        if (Int32.TryParse(Entity.CodiceUnivoco.Substring(1), out idAnagrafica))
                        {
                            Entity.IdAnagrafica = idAnagrafica;

                            codiceAnagrafica = Entity.CodiceUnivoco.Substring(0, 1);

                            switch (codiceAnagrafica)
                            {
                                case "C":
                                    Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
                                    break;

                                case "L":
                                    Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Lead;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A blank or whitespace-only code clears the subject, resets the type to
                        // Tutti and drops the opportunity.
                        Entity.IdAnagrafica = 0;
                        Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Tutti;
                        Entity.IdOpportunita = 0;
                    }

                    ImpostaAbilitazioneOpportunita();
                    break;
            }
        }

        /// <summary>
        /// Returns an empty list for every action, so no action is stopped by messages from this
        /// class.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messages;

            messages = new MessageList();

            return messages;
        }


        /// <summary>
        /// Refresh sends the whole Entity to the server command. The CM actions open a card for the
        /// current row of the matching list. Unlisted actions do nothing.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;


                case "CMVisualizzaAttivita":
                    VisualizzaAttivita();
                    break;

                case "CMVisualizzaOpportunita":
                    VisualizzaOpportunita();
                    break;

                case "CMVisualizzaDocumento":
                    VisualizzaDocumento();
                    break;
            }
        }

        /// <summary>
        /// Suppliers have no opportunities here, so the opportunity field is locked for Fornitore
        /// and unlocked for every other type.
        /// </summary>
        private void ImpostaAbilitazioneOpportunita()
        {
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore)
            {
                Opportunita.IsReadOnly = true;
            }
            else
            {
                Opportunita.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Keeps Nessuno and Fornitore out of the combo. Fornitore can still arrive through the
        /// opening parameters or through a selected opportunity.
        /// </summary>
        private void ImpostaTipoAnagrafica()
        {
            this.ComboTipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Nessuno);
            this.ComboTipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Fornitore);
        }

        /// <summary>
        /// Hides the ticket and contract charts, which do not belong on this dashboard.
        /// </summary>
        private void ImpostaTipoGrafico()
        {
            this.TipoGrafico.HiddenValues.Add((int)TipoGraficoDashboard.Ticket_Aperti_Impegnati);
            this.TipoGrafico.HiddenValues.Add((int)TipoGraficoDashboard.Ticket_Per_Categoria);
            this.TipoGrafico.HiddenValues.Add((int)TipoGraficoDashboard.Ticket_Chiusi);
            this.TipoGrafico.HiddenValues.Add((int)TipoGraficoDashboard.Contratti_In_Scadenza);
        }

        private void ImpostaLeadsClientiFornitori()
        {

            Opportunita.IsReadOnly = false;

            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaClienteFornitoreLeads.Nessuno:
                    this.IdAnagrafica.IsReadOnly = true;
                    break;

                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                    this.IdAnagrafica.ViewName = "AnagraficaClienti";
                    this.IdAnagrafica.IsReadOnly = false;
                    break;

                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                    this.IdAnagrafica.IsReadOnly = false;
                    this.Opportunita.IsReadOnly = true;
                    this.Entity.IdOpportunita = 0;
                    break;

                case TipoAnagraficaClienteFornitoreLeads.Lead:
                    this.IdAnagrafica.ViewName = "AnagraficaLeads";
                    this.IdAnagrafica.IsReadOnly = false;
                    break;
            }
        }

        /// <summary>
        /// Opens the "GestioneEventi" card for the current activity. Nothing happens if no activity
        /// row is current.
        /// </summary>
        private void VisualizzaAttivita()
        {
            RigaAttivitaCruscotto riga;

            riga = this.DettaglioAttivita.CurrentItem as RigaAttivitaCruscotto;

            if (riga != null)
            {
                ClientCommand.ShowCard("GestioneEventi", riga.IdAttivita);
            }
        }

        private void VisualizzaOpportunita()
        {
            RigaOpportunitaCruscotto riga;

            riga = this.DettaglioOpportunita.CurrentItem as RigaOpportunitaCruscotto;

            if (riga != null)
            {
                ClientCommand.ShowCard("Opportunita", riga.IdOpportunita);
            }
        }

        /// <summary>
        /// Finds the card name from the document type of the current row through
        /// ItemName.GetItemName, so each document type opens its own card.
        /// </summary>
        private void VisualizzaDocumento()
        {
            RigaDocumentoCruscotto riga;

            riga = this.DettaglioOpportunitaDocumenti.CurrentItem as RigaDocumentoCruscotto;

            if (riga != null)
            {
                ClientCommand.ShowCard(ItemName.GetItemName(riga.TipoDocumento), riga.IdDocumento);
            }
        }
        #endregion
    }
}
