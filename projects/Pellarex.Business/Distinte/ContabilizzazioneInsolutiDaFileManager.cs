/*
 * Drives a multi-phase wizard that reads a text file chosen by the user and posts its contents,
 * moving through the Filtri, Selezione, ListaControllo and Esito states. OnInit configures the
 * lookups, and their filters depend on Entity.Esercizio, which OnDataChanged derives from the
 * registration date. When the user leaves Filtri, OnBeforeAction loads the file's lines into the
 * entity. OnAllowAction blocks navigation in some states, and OnAfterAction shows results and
 * warnings for the state just reached. OnDataLoaded sets which grid columns are visible.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.IO;
using System.Windows.Forms;

namespace Pellarex.Distinte
{
    public class ContabilizzazioneInsolutiDaFileManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; OnDataChanged reads its AlbeTor, so OnInit must run before any change
        /// to DataRegistrazione.
        /// </summary>
        protected WizardCommand mServerCommand;

        /// <summary>
        /// Evaluates to null when mEntity is not a ContabilizzazioneInsolutiDaFileEntity, and every
        /// member below dereferences it without a check.
        /// </summary>
        public ContabilizzazioneInsolutiDaFileEntity Entity => mEntity as ContabilizzazioneInsolutiDaFileEntity;

        public ContabilizzazioneInsolutiDaFileManager()
        {

        }

        public CodeControlDescriptor Sezionale { get; protected set; }

        public CodeControlDescriptor Causale { get; protected set; }

        public GridControlDescriptor RigheDaContabilizzare { get; protected set; }

        public GridControlDescriptor DocumentiDaContabilizzare { get; protected set; }

        public CodeControlDescriptor DocumentiDaContabilizzare_CodiceCausale { get; protected set; }

        public CodeControlDescriptor DocumentiDaContabilizzare_CodiceSezionale { get; protected set; }

        public CodeControlDescriptor DocumentiDaContabilizzare_CodConto { get; protected set; }

        public OperationResultControlDescriptor EsitoContabilizzazione { get; protected set; }

        public OperationResultControlDescriptor ListaControllo { get; protected set; }

        public override void OnInit()
        {
            // The column-level lookups of DocumentiDaContabilizzare reuse the same filters and
            // views as the header Sezionale and Causale, so both lists offer the same choices.
            mServerCommand = CreateCommand<WizardCommand>();
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            Sezionale.ViewName = "SezionaliContabili";
            Causale.BrowserFilter = Causale_BrowserFilter;
            Causale.ViewName = "CausaliContabili";
            EsitoContabilizzazione.PositiveControlDescriptor.UserSelect = GridPrimeNoteContabilizzate_UserSelect;
            RigheDaContabilizzare.AllowAddNew = false;
            DocumentiDaContabilizzare.AllowAddNew = false;
            DocumentiDaContabilizzare_CodiceCausale.BrowserFilter = Causale_BrowserFilter;
            DocumentiDaContabilizzare_CodiceCausale.ViewName = "CausaliContabili";
            DocumentiDaContabilizzare_CodiceSezionale.BrowserFilter = Sezionale_BrowserFilter;
            DocumentiDaContabilizzare_CodiceSezionale.ViewName = "SezionaliContabili";
            DocumentiDaContabilizzare_CodConto.ViewName = "PianoDeiContiSoloSottocontiE";
            // The account mask comes from the current user context, so the accepted code format
            // can differ from one user to another.
            DocumentiDaContabilizzare_CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            DocumentiDaContabilizzare_CodConto.BrowserStart = UIUtility.BrowserStartPDC;
        }

        void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // An Esercizio of 0 means no valid fiscal year was found for the registration date,
            // and then no filter is added, so sezionali from every year are listed.
            if (Entity.Esercizio != 0)
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.Esercizio));
        }

        void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers only causali whose TipoRegIVA equals TipoRegistro.Nessuno.
            arg.Filters.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", null, DataType.Int, Operator.Equal, TipoRegistro.Nessuno));
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            GestisciVisualizzazioneColonne();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // This property is handled here and is not forwarded to the base class; every other
            // property goes to base.OnDataChanged.
            if (e.Property == nameof(Entity.DataRegistrazione))
            {
                Esercizio esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);

                // A date that falls in no valid fiscal year resets Esercizio to 0, which switches
                // the Sezionale filter off.
                if (esercizio.IsValid)
                    Entity.Esercizio = esercizio.CodiceEsercizio;
                else
                    Entity.Esercizio = 0;
            }
            else
                base.OnDataChanged(e);
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // Going back is blocked once the result is shown, and jumping to the last phase is
                // blocked while the control list is already displayed.
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    return Entity.CurrentState != "ListaControllo";
                default:
                    return true;
            }
        }

        protected override void OnAfterAction(string action)
        {
            // The switch reads the state after the action has run, so each case handles the phase
            // that was just entered.
            switch (Entity.CurrentState)
            {
                case "Esito":
                    // The negative panel appears only when EsitoNegativo exists and its Master
                    // holds data.
                    EsitoContabilizzazione.ShowNegativeResult = Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty;
                    break;

                case "Selezione":

                    // Warns only on a forward move into Selezione, and only when the entity has
                    // flagged records that could not be imported.
                    if (action == "NextPhase" && Entity.EffettiErrati)
                        base.ClientCommand.ShowUserMessage(new MessageItem("Alcuni documenti non sono stati importati", -1, MessageType.Warning));

                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList list = new MessageList();

            if (action == "NextPhase" || action == "LastPhase")
            {
                // The file is checked only when leaving Filtri with a non-blank path; a blank path
                // adds no message here.
                if (Entity.CurrentState == "Filtri" && !string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                {
                    if (!File.Exists(Entity.PercorsoNomeFile))
                    {
                        list.Add(new MessageItem("Il file indicato non esiste", -1, MessageType.Error));
                    }
                    else
                    {
                        // The whole file is read into memory as an array of lines, which the
                        // entity keeps for the later phases.
                        Entity.ContenutoFile = File.ReadAllLines(Entity.PercorsoNomeFile);
                    }
                }
            }

            return list;
        }

        void GridPrimeNoteContabilizzate_UserSelect(UserSelectArg arg)
        {
            // Keeps the result window open, so the user can open several journal entries one after
            // another.
            arg.CloseWindow = false;
            RigaEsitoPositivoContabilizzazioneEffetti riga = arg.CurrentItem as RigaEsitoPositivoContabilizzazioneEffetti;

            if (riga == null)
                return;

            // A row with IdPrimaNota 0 has no journal entry to open, so the selection does
            // nothing.
            if (riga.IdPrimaNota != 0)
                base.ClientCommand.ShowCard(Common.ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Nessuno), riga.IdPrimaNota);
        }

        /// <summary>
        /// Nasconde/mostra le colonne in accordo alle impostazioni della Azienda per la gestione dell'infragruppo
        /// </summary>
        void GestisciVisualizzazioneColonne()
        {
            // Every list is cleared first, so repeated loads rebuild the same set of hidden
            // columns instead of adding to it.
            RigheDaContabilizzare.HiddenColumns.Clear();
            DocumentiDaContabilizzare.HiddenColumns.Clear();
            ListaControllo.PositiveControlDescriptor.HiddenColumns.Clear();
            ListaControllo.NegativeControlDescriptor.HiddenColumns.Clear();
            EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Clear();
            EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Clear();
            RigheDaContabilizzare.HiddenColumns.Add("Accettazione");
            RigheDaContabilizzare.HiddenColumns.Add("CastellettoEffetti");
            RigheDaContabilizzare.HiddenColumns.Add("Impegno");
            RigheDaContabilizzare.HiddenColumns.Add("Selezione");
            RigheDaContabilizzare.HiddenColumns.Remove("NumDocEme");
            RigheDaContabilizzare.HiddenColumns.Remove("DataDocEme");
            RigheDaContabilizzare.HiddenColumns.Remove("DataScadenza");
            RigheDaContabilizzare.HiddenColumns.Remove("Cliente");
            RigheDaContabilizzare.HiddenColumns.Remove("StatoEffetto");
            DocumentiDaContabilizzare.HiddenColumns.Add("NumeroDistinta");
            DocumentiDaContabilizzare.HiddenColumns.Remove("CodContoSpese");
            DocumentiDaContabilizzare.HiddenColumns.Remove("CommentoSpese");
            DocumentiDaContabilizzare.HiddenColumns.Remove("Spese");
            DocumentiDaContabilizzare.HiddenColumns.Add("DataPresentazione");
            DocumentiDaContabilizzare.HiddenColumns.Remove("StatoEffetto");
            DocumentiDaContabilizzare.HiddenColumns.Remove("Accorpata");

            // When GestioneInfragruppo returns false, the Infragruppo column is hidden in all six
            // grids, including both panels of the control list and of the result.
            if (!Entity.GestioneInfragruppo())
            {
                RigheDaContabilizzare.HiddenColumns.Add("Infragruppo");
                DocumentiDaContabilizzare.HiddenColumns.Add("Infragruppo");
                ListaControllo.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                ListaControllo.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
                EsitoContabilizzazione.PositiveControlDescriptor.HiddenColumns.Add("Infragruppo");
                EsitoContabilizzazione.NegativeControlDescriptor.HiddenColumns.Add("Infragruppo");
            }
        }
    }
}
