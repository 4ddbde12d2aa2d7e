/*
 * Runs a multi-phase wizard that generates distinte. OnInit binds the lookups and locks
 * DataCompetenza, Periodicita and the selection grid. After each data load, SetPeriodo hides the
 * period choices that do not fit the periodicity. Changing Anno or Periodo makes the entity
 * recompute the competence date. The Filtri phase cannot jump to the last phase, and picking a
 * positive outcome opens that distinta's card.
 */
using Pellarex.EstroAF;
using Pellarex.Agenti;
using Pellarex.Common;
using System;

namespace Pellarex.Agenti
{
    public class GeneraDistinteEnasarcoManager : UIManagerBase
    {
        private WizardCommand mServerCommand;

        public CodeControlDescriptor Agenti { get; protected set; }
        public DateControlDescriptor DataCompetenza { get; set; }
        public CodeControlDescriptor CategoriaAgente { get; protected set; }
        public CodeControlDescriptor ContoCosto { get; protected set; }
        public CodeControlDescriptor CausaleContabile { get; protected set; }
        public ComboControlDescriptor TipoPremio { get; protected set; }
        public ComboControlDescriptor Target { get; protected set; }
        public CodeControlDescriptor ProprietaPrimaNota { get; protected set; }
        public CodeControlDescriptor ProprietaNotaDiCredito { get; protected set; }
        public CodeControlDescriptor SezionaleContabile { get; protected set; }
        public GridControlDescriptor GridSelezionaDistinte { get; protected set; }
        public ListViewControlDescriptor GridRighe { get; protected set; }
        public OperationResultControlDescriptor GridEsito { get; protected set; }
        public ComboControlDescriptor Periodo { get; protected set; }
        public ComboControlDescriptor Periodicita { get; protected set; }
        public OperationResultControlDescriptor GrigliaEsito { get; protected set; }
        public ListViewControlDescriptor ListAgenti { get; protected set; }

        public new GeneraDistinteEnasarcoEntity Entity
        {
            get
            {
                return (GeneraDistinteEnasarcoEntity)mEntity;
            }
        }

        public GeneraDistinteEnasarcoManager()
            : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<WizardCommand>();
            this.Agenti.ViewName = "AnagraficaAgenti";
            // BrowserStart comes from UIUtility.BrowserStartAnagrafiche, and only the Agenti
            // lookup sets one.
            this.Agenti.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.CategoriaAgente.ViewName = "CategorieAgenti";
            // Read-only because its value is filled by the entity's SetDataCompetenza whenever
            // Anno or Periodo change.
            this.DataCompetenza.IsReadOnly = true;
            // Only the positive outcome list gets a select handler; it opens the generated
            // distinta's card.
            this.GrigliaEsito.PositiveControlDescriptor.UserSelect = GrigliaEsito_PositiveControlDescriptor_UserSelect;

            // Users can work only with the rows the wizard supplies, since add and delete are off.
            this.GridSelezionaDistinte.AllowAddNew = false;
            this.GridSelezionaDistinte.AllowDelete = false;

            // Periodicita is shown but cannot be edited here, so SetPeriodo reads it once after
            // each data load.
            this.Periodicita.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after the base handler so the hidden periods follow the Periodicita that was
            // just loaded.
            this.SetPeriodo();
        }

        /// <summary>
        /// In the Filtri state only LastPhase is refused, so the wizard cannot jump straight to its
        /// end from there. Every other action, and every other state, defers to the base rules.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // Nella fase di Filtri
            if (this.Entity.CurrentState == "Filtri")
                if (action == ActionNames.LastPhase)
                    return false;

            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            string property = e.Property;

            // Anno and Periodo both feed the competence date, so a change to either recomputes it.
            // Other properties get only the base handling.
            switch (property)
            {
                case GeneraDistinteEnasarcoEntity.propAnno:
                    this.Entity.SetDataCompetenza();
                    break;
                case GeneraDistinteEnasarcoEntity.propPeriodo:
                    this.Entity.SetDataCompetenza();
                    break;
            }
        }

        private void CausaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, 0));
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = null;

            switch (action)
            {
                case ActionNames.FirstPhase:
                    break;
                case ActionNames.NextPhase:
                    break;
                case ActionNames.PreviousPhase:
                    break;
                case ActionNames.LastPhase:
                    break;
                default:
                    return result;
            }

            return result;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                case ActionNames.FirstPhase:
                    break;
                case ActionNames.NextPhase:
                    break;
                case ActionNames.PreviousPhase:
                    break;
                case ActionNames.LastPhase:
                    break;
            }
        }

        private void GridSelezionaPremi_AfterSelectAll()
        {
            this.mServerCommand.ExecuteAction("DeselezionaNonTarget", this.Entity);
        }

        private void GrigliaEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // With CloseWindow false, the outcome window stays open after the card for the row's
            // IdDoc is shown.
            arg.CloseWindow = false;

            RigaEsitoPositivoEnasarco riga = arg.CurrentItem as RigaEsitoPositivoEnasarco;
            this.ClientCommand.ShowCard("DistinteEnasarco", riga.IdDoc);
        }

        /// <summary>
        /// Clears the hidden list first so repeated calls never stack entries. Trimestrale also
        /// hides the four quarter values, and Bimestrale hides the twelve month values. For
        /// example, Trimestrale ends with 5 hidden entries and Bimestrale with 13. Any other
        /// periodicity hides only NonValido.
        /// </summary>
        private void SetPeriodo()
        {
            this.Periodo.HiddenValues.Clear();
            // HiddenValues holds the enum's integer values, hence the casts. NonValido is hidden
            // whatever the periodicity.
            this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.NonValido);

            switch (this.Entity.Periodicita)
            {
                case Enum.TipoPeriodicitaBlackList.Trimestrale:
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.PrimoTrimestre);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.SecondoTrimestre);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.TerzoTrimestre);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.QuartoTrimestre);
                    break;
                case Enum.TipoPeriodicitaBlackList.Bimestrale:
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Gennaio);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Febbraio);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Marzo);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Aprile);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Maggio);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Giugno);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Luglio);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Agosto);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Settembre);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Ottobre);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Novembre);
                    this.Periodo.HiddenValues.Add((int)Enum.TipoDecodificaPeriodo.Dicembre);
                    break;
            }
        }
    }
}
