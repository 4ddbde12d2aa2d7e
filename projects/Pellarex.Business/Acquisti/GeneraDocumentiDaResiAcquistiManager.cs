/*
 * Runs a wizard that turns returns to suppliers into documents. OnInit wires the supplier,
 * carrier-category and carrier lookups, locks the grid of documents to generate against row
 * insertion and deletion, and hooks the pickup list and the result list. The carrier browser is
 * filtered by the category stored on the entity, so the category is picked first. LastPhase is
 * refused while the wizard is in the Filtri or Impostazioni state. Selecting a pickup row opens
 * its return card, and selecting a DDT in the results opens the received DDT.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Acquisti
{
    public class GeneraDocumentiDaResiAcquistiManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit, so it is available once the wizard is initialised.
        /// </summary>
        private WizardCommand mServerCommand;

        #region Metodi AF

        /// <summary>
        /// Unlike the other descriptors, this one also has a public setter.
        /// </summary>
        public DateControlDescriptor DataCompetenza { get; set; }

        public CodeControlDescriptor Fornitori { get; protected set; }
        public CodeControlDescriptor Vettori { get; protected set; }
        public CodeControlDescriptor CategoriaVettori { get; protected set; }
        public CodeControlDescriptor ProprietaPrimaNota { get; protected set; }
        public CodeControlDescriptor ProprietaDDTRicevuto { get; protected set; }

        /// <summary>
        /// Selecting a row here opens the matching return card; see ListaRitiri_UserSelect.
        /// </summary>
        public ListViewControlDescriptor ListaRitiri { get; protected set; }

        public GridControlDescriptor GridDocumentiDaGenerare { get; protected set; }

        public OperationResultControlDescriptor ListaControllo { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }

        public GeneraDocumentiDaResiAcquistiEntity Entity { get { return (GeneraDocumentiDaResiAcquistiEntity)mEntity; } }

        public GeneraDocumentiDaResiAcquistiManager() : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();

            // Created after base.OnInit, before any lookup is wired.
            mServerCommand = CreateCommand<WizardCommand>();

            ProprietaDDTRicevuto.ViewName = "ProprietaDdtRicevuti";
            Fornitori.ViewName = "AnagraficaFornitori";
            Fornitori.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Vettori.ViewName = "VettoriInCategoria";
            // The carrier browser reads Entity.IdCategoriaVettore each time it opens.
            Vettori.BrowserFilter = Vettore_BrowserFilter;
            CategoriaVettori.ViewName = "CategorieVettori";
            CategoriaVettori.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // With both flags off, the rows in the grid cannot be added or deleted by the user.
            GridDocumentiDaGenerare.AllowAddNew = false;
            GridDocumentiDaGenerare.AllowDelete = false;
            ListaRitiri.UserSelect = ListaRitiri_UserSelect;
            // Only the positive results get a selection handler.
            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;

        }

        /// <summary>
        /// For example, action "LastPhase" in state "Filtri" returns false, and "NextPhase" in the
        /// same state goes to the base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // The test is an exact, case-sensitive string comparison against the two state names.
            if (Entity.CurrentState == "Filtri" || Entity.CurrentState == "Impostazioni")
            {
                if (action == "LastPhase")
                    return false;
            }

            return base.OnAllowAction(action);
        }

        protected override EstroAF.MessageList OnBeforeAction(string action)
        {
            EstroAF.MessageList msgs = null;

            switch (action)
            {
                case "FirstPhase":
                    break;
                case "NextPhase":
                    break;
                case "PreviousPhase":
                    break;
                case "LastPhase":
                    break;
                default:
                    break;
            }

            return msgs;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "FirstPhase":
                    break;
                case "NextPhase":
                    break;
                case "PreviousPhase":
                    break;
                case "LastPhase":
                    break;
                default:
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
        }
        #endregion

        #region Metodi Private & Generali

        #endregion

        #region Eventi

        private void ListaRitiri_UserSelect(EstroAF.UserSelectArg arg)
        {
            // Keeps the list window open so several returns can be opened one after another.
            arg.CloseWindow = false;
            RigaSelezioneRitiriFornitore curItem = arg.CurrentItem as RigaSelezioneRitiriFornitore;
            // Rows of any other type, or no row, are ignored.
            if (curItem == null)
                return;
            // Opens the return by its IdDocReso.
            ClientCommand.ShowCard("GestioneRitiriMerceFornitori", curItem.IdDocReso);
        }

        private void Esito_PositiveControlDescriptor_UserSelect(EstroAF.UserSelectArg arg)
        {
            arg.CloseWindow = false;
            RigaEsitoGenerazioneDocumentiFornitore curItem = arg.CurrentItem as RigaEsitoGenerazioneDocumentiFornitore;
            if (curItem == null)
                return;

            // Only results with TipoDocumento exactly "DDT" open a card, on DdtRicevuti with
            // IdDoc; other document types do nothing.
            if (curItem.TipoDocumento == "DDT")
                ClientCommand.ShowCard("DdtRicevuti", curItem.IdDoc);
        }

        #endregion

        #region Eventi

        private void Vettore_BrowserFilter(BrowserFilterArg arg)
        {
            // Compares IdCategoriaVettori in TRAVettoriAssociati to the entity's category as a
            // decimal, so only carriers linked to that category are listed.
            arg.Filters.Add(new DataParameter("IdCategoriaVettori", "IdCategoriaVettori", "TRAVettoriAssociati", EstroAF.DataType.Decimal, Operator.Equal, Entity.IdCategoriaVettore));
        }

        #endregion

    }
}
