/*
 * Drives a wizard that gathers filters for a currency balance run, shows a check list and then the
 * result, working on a BilanciaValutariaEntity through a WizardCommand. OnInit sets up the lookup
 * views, browser filters, account masks and starting read-only states of the descriptors.
 * OnDataChanged keeps dependent fields and editability in step with the user's choices.
 * ImpostaClientiFornitori is called after loading and after each change of processing or due-date
 * type, and it clears the customer/supplier selection. The phase handlers branch on
 * Entity.CurrentState ("Filtri", "ListaControllo", "Esito") to set grid columns, messages and
 * result panels.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class BilanciaValutariaManager : UIManagerBase
    {
        /// <summary>
        /// Uses an `as` cast, so this is null when mEntity holds a different entity type.
        /// </summary>
        public new BilanciaValutariaEntity Entity { get { return mEntity as BilanciaValutariaEntity; } }

        public BilanciaValutariaManager() 
		{ 
        
        }

        public CodeControlDescriptor Categoria { get; protected set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public ControlDescriptor TipoScad { get; protected set; }

        public CodeControlDescriptor CodCausale { get; protected set; }

        public CodeControlDescriptor ProprietaPrimeNoteCont { get; protected set; }

        public CodeControlDescriptor Sezionale { get; protected set; }

        public CodeControlDescriptor PianoDeiConti { get; protected set; }

        public OperationResultControlDescriptor ListaControlloContabilizzazione { get; protected set; }

        public OperationResultControlDescriptor EsitoContabilizzazione { get; protected set; }

        public GridControlDescriptor ScadenzeConti { get; protected set; }

        public CodeControlDescriptor CodContoP { get; protected set; }

        public CodeControlDescriptor Divise { get; protected set; }

        /// <summary>
        /// Created in OnInit; OnDataChanged reads its AlbeTor for the exercise and property
        /// lookups, so those handlers depend on OnInit having run first.
        /// </summary>
        protected WizardCommand mServerCommand;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<WizardCommand>();

            // The due-dates grid only shows rows: users cannot add or delete them. Anagrafica and
            // category start locked until ImpostaClientiFornitori unlocks them for Clienti or
            // Fornitori.
            ScadenzeConti.AllowAddNew = ScadenzeConti.AllowDelete = false;
            TipoScad.IsReadOnly = false;
            IdAnagrafica.IsReadOnly = true;
            Categoria.IsReadOnly = true;

            IdAnagrafica.ViewName = "AnagraficaClienti";
            Categoria.ViewName = "CategorieClienti";

            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            CodCausale.ViewName = "CausaliContabili";
            CodCausale.BrowserFilter = Causale_BrowserFilter;

            ProprietaPrimeNoteCont.ViewName = "ProprietaPrimeNoteCont";
            ProprietaPrimeNoteCont.BrowserFilter = Proprieta_BrowserFilter;

            Sezionale.ViewName = "SezionaliContabili";
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;

            PianoDeiConti.ViewName = "PianoDeiContiSoloSottoConti";
            PianoDeiConti.BrowserStart = UIUtility.BrowserStartPDC;
            // Both account descriptors take the same mask from the current user context.
            PianoDeiConti.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            CodContoP.ViewName = "PianoDeiContiSoloSottoContiPD";
            CodContoP.BrowserStart = UIUtility.BrowserStartPDC;
            CodContoP.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            // Starts locked; a TipoElaborazione change later keeps it locked only for Previsionale
            // and makes it editable for any other type.
            CodContoP.IsReadOnly = true;

            Divise.ViewName = "Divise";
            Divise.BrowserFilter = Divise_BrowserFilter;

            // Selecting a posted row in the positive result grid opens the matching prima nota
            // card.
            EsitoContabilizzazione.PositiveControlDescriptor.UserSelect = GridPNContabilizzate_UserSelect;
        }       

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs the reset after loading, so any anagrafica, category, account range or currency
            // values are cleared, and the lookups' editability is set from TipoScadenze.
            ImpostaClientiFornitori();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // A nonzero exercise that the lookup reports as valid sets DataElaborazione to its
                // end date. Zero or an invalid exercise leaves the date unchanged.
                case nameof(BilanciaValutariaEntity.Esercizio):
                    if (Entity.Esercizio != 0)
                    {
                        Common.Esercizio esercizio = Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.Esercizio);
                        if (esercizio.IsValid)
                        {
                            Entity.DataElaborazione = esercizio.DataFine;
                        }
                    }
                    break;
                case nameof(Entity.TipoElaborazione):
                    // The two flags are opposite: Previsionale locks CodContoP and unlocks
                    // TipoScad, and any other type does the reverse.
                    CodContoP.IsReadOnly = Entity.TipoElaborazione == Enum.TipologiaElaborazioneBilanciaValutaria.Previsionale;
                    TipoScad.IsReadOnly = !(Entity.TipoElaborazione == Enum.TipologiaElaborazioneBilanciaValutaria.Previsionale);
                    // Clears the due-date type, then ImpostaClientiFornitori applies that cleared
                    // value and clears the anagrafica, category, range and currency fields.
                    Entity.TipoScadenze = 0;

                    ImpostaClientiFornitori();
                    break;
                case nameof(BilanciaValutariaEntity.TipoScadenze):
                    ImpostaClientiFornitori();
                    break;
                case nameof(BilanciaValutariaEntity.Proprieta):
                    // Copies the property's definitive sezionale into SezionaleIva; the returned
                    // property's validity is not checked here.
                    Common.ProprietaDocumentoContabile proprieta = Common.AlbeTorCommon.GetProprietaDocumentoContabile(mServerCommand.AlbeTor, Entity.Proprieta);
                    Entity.SezionaleIva = proprieta.SezionaleContabileDefinitivo;
                    break;
            }
        }

        /// <summary>
        /// Once the wizard reaches "Esito", going back and jumping to the last phase are refused;
        /// every other action and state is allowed without asking the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case WizardCommand.PreviousPhaseAction:
                    if (Entity.CurrentState == "Esito")
                        return false;
                    break;

                case WizardCommand.LastPhaseAction:
                    if (Entity.CurrentState == "Esito")
                    {
                        return false;
                    }
                    break;

                case WizardCommand.NextPhaseAction:
                    return true;

                default:
                    return true;
            }

            return true;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == WizardCommand.NextPhaseAction)
            {
                // Leaving "Filtri" is the point where TipoElaborazione is settled, so the grid
                // columns are set before the base action moves on.
                switch (Entity.CurrentState)
                {
                    case "Filtri":
                        ImpostaVisibilitaColonne();
                        break;
                }
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // Runs after the action, so CurrentState already names the phase just entered.
            if (action == WizardCommand.NextPhaseAction || action == WizardCommand.LastPhaseAction)
            {
                switch (Entity.CurrentState)
                {
                    case "ListaControllo":
                        // The check list shows only problems; a null or empty negative result gets
                        // an info message that the check found no errors.
                        ListaControlloContabilizzazione.ShowPositiveResult = false;
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            var messageList = new MessageList();
                            messageList.Add(new MessageItem($"Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Bilancia Valutaria", -1), messageList);
                        }
                        break;

                    case "Esito":
                        if (Entity.EsitoPositivo != null)
                        {
                            // The filter bar is enabled only when a positive result exists.
                            EsitoContabilizzazione.PositiveControlDescriptor.AllowFilterBar = true;
                        }
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            // The negative panel is shown only when at least one error row exists.
                            EsitoContabilizzazione.ShowNegativeResult = false;
                        }
                        else
                        {
                            EsitoContabilizzazione.ShowNegativeResult = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the hidden list first so repeated runs do not pile up columns. Previsionale hides
        /// the two exercise/account columns; any other type hides the nine columns that belong to
        /// single due dates.
        /// </summary>
        private void ImpostaVisibilitaColonne()
        {
            ScadenzeConti.HiddenColumns.Clear();
            if (Entity.TipoElaborazione == Enum.TipologiaElaborazioneBilanciaValutaria.Previsionale)
            {
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.CodEsercizio));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.CodConto));
            }
            else
            {
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.IdScadenza));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.DataScadenza));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.Partita));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.NumeroRata));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.DareAperturaVB));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.AvereAperturaVB));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.CodContoAnagrafico));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.RagioneSociale));
                ScadenzeConti.HiddenColumns.Add(nameof(RigaTemporaneoScadenzeContidaControvalutare.DataDoc));
            }
        }

        #region ClientManager

        private void Divise_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers every currency except the entity's base currency.
            arg.Filters.Add(new DataParameter("CodDivisa", "CodDivisa", null, DataType.String, Operator.NotEqual, Entity.DivisaBase));
        }

        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // Only a nonzero year narrows sezionali to the exercise equal to that year; otherwise
            // the browser is not filtered.
            if(Entity.DataElaborazione.Year != 0)
            {
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.DataElaborazione.Year));
            }
            
        }

        private void Causale_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers only causali whose TipoRegIVA is Nessuno.
            arg.Filters.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", null, DataType.Int, Operator.Equal, Enum.TipoRegistro.Nessuno));
        }

        private void Proprieta_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers only properties with DivisaSuRighe set.
            arg.Filters.Add(new DataParameter("DivisaSuRighe", "DivisaSuRighe", null, DataType.Boolean, Operator.Equal, true));
        }

        private void GridPNContabilizzate_UserSelect(UserSelectArg arg)
        {
            // Keeps the result window open while the card opens; rows of another type are ignored.
            arg.CloseWindow = false;
            ContabilizzazioneBilanciaValutariaRigaEsitoPositivo rigaSelezionata = arg.CurrentItem as ContabilizzazioneBilanciaValutariaRigaEsitoPositivo;
            if (rigaSelezionata is null)
            {
                return;
            }
            ClientCommand.ShowCard(Common.ItemName.GetItemName(Enum.TipologiaDocumento.PrimaNotaDefinitiva, Enum.TipoRegistro.Nessuno), rigaSelezionata.IdPrimaNota);
        }

        #endregion

        #region private

        /// <summary>
        /// Always clears the five selection fields first. Tutte and ForPag lock anagrafica and
        /// category; Clienti and Fornitori point both lookups at the matching views and unlock
        /// them. Any other value, such as the 0 set after a TipoElaborazione change, leaves views
        /// and read-only flags as they were.
        /// </summary>
        protected void ImpostaClientiFornitori()
        {
            Entity.IdAnagrafica = 0;
            Entity.Categoria = string.Empty;
            Entity.CodContoDa = string.Empty;
            Entity.CodContoA = string.Empty;
            Entity.Divisa = string.Empty;

            switch (Entity.TipoScadenze)
            {
                case Enum.TipoScadenze.Tutte:
                case Enum.TipoScadenze.ForPag:
                    IdAnagrafica.IsReadOnly = true;
                    Categoria.IsReadOnly = true;

                    break;

                case Enum.TipoScadenze.Clienti:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    Categoria.ViewName = "CategorieClienti";

                    IdAnagrafica.IsReadOnly = false;
                    Categoria.IsReadOnly = false;
                    break;

                case Enum.TipoScadenze.Fornitori:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    Categoria.ViewName = "CategorieFornitori";

                    IdAnagrafica.IsReadOnly = false;
                    Categoria.IsReadOnly = false;
                    break;

                default:
                    break;
            }
        }

        #endregion
    }
}
