/*
 * Drives a wizard that generates article codes through the phases Filtri, Selezione, Simulazione,
 * ListaControllo and Esito. The article picker shows only variant base articles that are managed
 * by variants, and the first separator is locked when the Magazzino module is licensed. Any change
 * to a selection filter sets DaRicalcolare, so the selection is rebuilt on the next step. Leaving
 * the filter page after changes, with rows already selected, asks the user before the previous
 * work is discarded. Selecting a positive result opens the generated article's card.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public partial class GenerazioneCodiciArticoloManager : CategorieArticoliWizardManager
    {
        private WizardCommand mServerCommand;

        public GenerazioneCodiciArticoloEntity Entity
        {
            get { return (GenerazioneCodiciArticoloEntity)mEntity; }
        }

        public GenerazioneCodiciArticoloManager() { }

        /// <summary>
        /// The article picker for this wizard; OnInit binds it to the article registry and attaches
        /// Articolo_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor Articolo { get; protected set; }
        public TextControlDescriptor Separatore1 { get; protected set; }
        public ControlDescriptor DateValiditaListino { get; protected set; }
        public ControlDescriptor DateValiditaPromozione { get; protected set; }

        public GridControlDescriptor RigheSelezioneGenerazioneCodiciArticolo { get; protected set; }
        public GridControlDescriptor RigheSimulazioneGenerazioneCodiciArticolo { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }

        /// <summary>
        /// Grids are read-only in shape: rows cannot be added or deleted, only those the wizard
        /// produced are shown.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<WizardCommand>();

            RigheSelezioneGenerazioneCodiciArticolo.AllowAddNew = false;
            RigheSelezioneGenerazioneCodiciArticolo.AllowDelete = false;

            RigheSimulazioneGenerazioneCodiciArticolo.AllowAddNew = false;
            RigheSimulazioneGenerazioneCodiciArticolo.AllowDelete = false;

            Articolo.ViewName = ItemName.AnagraficaArticoli;
            Articolo.BrowserFilter = Articolo_BrowserFilter;

            // The lock depends only on the licence, so it is set once at init rather than on each
            // data change.
            Separatore1.IsReadOnly = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino);

            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Every filter that defines which articles are selected, from the code range through
            // the categories, marks the selection for recalculation. Price-list and promotion
            // options only toggle their date fields. For example, setting TipoListino to Nessuno
            // makes the price-list validity dates read-only.
            switch (e.Property)
            {
                case Property.ArticoloDa:
                case Property.ArticoloA:
                case Property.Descrizione:
                case Property.CategoriaVariante1:
                case Property.CategoriaVariante2:
                case Property.CategoriaVariante3:
                case Property.CategoriaVariante4:
                case Property.CategoriaVariante5:
                case Property.CategoriaMerceologica:
                case Property.CategoriaStatistica:
                case Property.Famiglia:
                case Property.Classe:
                case Property.Natura:
                case Property.Marca:
                case Property.Modello:
                case Property.Reparto:
                case Property.CategoriaProvvigioni:
                case Property.CategoriaValorizzazione:
                    Entity.DaRicalcolare = true;
                    break;
                case Property.TipoListino:
                    DateValiditaListino.IsReadOnly = Entity.TipoListino == TipoListinoGenerazioneArticoli.Nessuno;
                    break;
                case Property.EreditaPromozioni:
                    DateValiditaPromozione.IsReadOnly = !Entity.EreditaPromozioni;
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The base may return null. It is replaced with an empty list so messages can be added
            // and a list is always returned.
            MessageList vMessageList = base.OnBeforeAction(action);
            vMessageList = vMessageList ?? new MessageList();

            // Asks only when leaving Filtri with existing selection rows and changed data. On the
            // first pass, or with no changes, the step proceeds with no prompt.
            if (action == UIActions.Command.NextPhase && Entity.CurrentState == Page.Filtri && Entity.RigheSelezioneGenerazioneCodiciArticolo != null && !Entity.RigheSelezioneGenerazioneCodiciArticolo.IsEmpty && HasDataChanged)
            {
                if(ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    // Answering No adds a warning (code -1) to the returned messages and leaves
                    // DaRicalcolare unchanged. Answering Yes forces recalculation, discarding the
                    // previous rows.
                    vMessageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
                }
                else
                {
                    Entity.DaRicalcolare = true;
                }
            }

            return vMessageList;
        }

        /// <summary>
        /// Checks the six separators only on the Filtri page; on any other page the list is empty.
        /// A blank or whitespace separator is accepted. A non-blank one must pass the same
        /// character check as a primary key, otherwise a warning is added with the separator as its
        /// argument. Each separator is checked independently, so several warnings can be returned
        /// together.
        /// </summary>
        protected virtual MessageList CheckEntity()
        {
            MessageList vMessageList = new MessageList();
            if (Entity.CurrentState == Page.Filtri)
            {
                if (!string.IsNullOrWhiteSpace(Entity.Separatore1) && !EntityHelper.CheckPrimaryKey(Entity.Separatore1))
                {
                    vMessageList.Add(new MessageItem("Il Primo Separatore contiene caratteri non ammessi", -1, MessageType.Warning, new string[] { Entity.Separatore1 }));
                }
                if (!string.IsNullOrWhiteSpace(Entity.Separatore2) && !EntityHelper.CheckPrimaryKey(Entity.Separatore2))
                {
                    vMessageList.Add(new MessageItem("Il Secondo Separatore contiene caratteri non ammessi", -1, MessageType.Warning, new string[] { Entity.Separatore2 }));
                }
                if (!string.IsNullOrWhiteSpace(Entity.Separatore3) && !EntityHelper.CheckPrimaryKey(Entity.Separatore3))
                {
                    vMessageList.Add(new MessageItem("Il Terzo Separatore contiene caratteri non ammessi", -1, MessageType.Warning, new string[] { Entity.Separatore3 }));
                }
                if (!string.IsNullOrWhiteSpace(Entity.Separatore4) && !EntityHelper.CheckPrimaryKey(Entity.Separatore4))
                {
                    vMessageList.Add(new MessageItem("Il Quarto Separatore contiene caratteri non ammessi", -1, MessageType.Warning, new string[] { Entity.Separatore4 }));
                }
                if (!string.IsNullOrWhiteSpace(Entity.Separatore5) && !EntityHelper.CheckPrimaryKey(Entity.Separatore5))
                {
                    vMessageList.Add(new MessageItem("Il Quinto Separatore contiene caratteri non ammessi", -1, MessageType.Warning, new string[] { Entity.Separatore5 }));
                }
                if (!string.IsNullOrWhiteSpace(Entity.Separatore6) && !EntityHelper.CheckPrimaryKey(Entity.Separatore6))
                {
                    vMessageList.Add(new MessageItem("Il Sesto Separatore contiene caratteri non ammessi", -1, MessageType.Warning, new string[] { Entity.Separatore6 }));
                }

            }
            return vMessageList;
        }

        private void Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            // Both conditions are added as equality filters, so a browsed article must be a
            // variant base and also be managed by variants.
            arg.Filters.Add(new DataParameter("BaseVariante", Property.BaseVariante, Pellarex.Magazzino.TablesName.MAGAnagraficaArticoli, DataType.Complex, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("GestitoVarianti", Property.GestitoVarianti, Pellarex.Magazzino.TablesName.MAGAnagraficaArticoli, DataType.Complex, Operator.Equal, true));

        }

        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // The result window stays open so more articles can be opened; ArticoloNuovo
            // identifies the card shown.
            arg.CloseWindow = false;
            var vRiga = arg.CurrentItem as RigaEsitoPositivo;
            ClientCommand.ShowCard(ItemName.AnagraficaArticoli, vRiga.ArticoloNuovo);
        }

        /// <summary>
        /// Names of the wizard phases as string constants.
        /// </summary>
        protected struct NomeFase
        {
            public const string Filtri = "Filtri";
            public const string Selezione = "Selezione";
            public const string Simulazione = "Simulazione";
            public const string ListaControllo = "ListaControllo";
            public const string Esito = "Esito";
        }
    }
}
