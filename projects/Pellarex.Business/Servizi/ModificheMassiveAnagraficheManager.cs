/*
 * Drives a bulk-edit screen for customer, supplier or lead records, which are shown as rows of the
 * grid `Righe`. `OnInit` binds lookup views, browse filters and the server command. `OnDataLoaded`
 * and changes to `TipoAnagrafica` set view names, column visibility and the two filter flags for
 * the chosen type. The "Refresh" action loads rows through the server command and locks the type
 * while rows exist. Edits mark a row selected, and `CMReplicaValore` sends one property of the
 * current row to the server action "ReplicaValore". "Save" asks for confirmation, runs the server
 * save, then clears the rows and unlocks the type.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
    /// <summary>
    /// None of the descriptor properties below is assigned in this class, yet `OnInit` dereferences
    /// them, so they must already be set before `OnInit` runs.
    /// </summary>
    public class ModificheMassiveAnagraficheManager : UIManagerBase
    {
        /// <summary>
        /// Created in `OnInit`; every server round trip in `OnAction` ("Refresh", "Save",
        /// "ReplicaValore") goes through it, so no action may run before `OnInit`.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        public ComboControlDescriptor TipoAnagrafica {get; protected set;}
        public CodeControlDescriptor CodCategoria { get; protected set; }
        public CodeControlDescriptor IdAgente {get; protected set;}
        public ControlDescriptor SoloPercipienti { get; protected set; }
        public ControlDescriptor SoloRID { get; protected set; }
        public CodeControlDescriptor Righe_RagioneSociale {get; protected set;}
        public CodeControlDescriptor Righe_CodArea {get; protected set;}
        public CodeControlDescriptor Righe_CodNazione {get; protected set;}
        public CodeControlDescriptor Righe_CodDivisa {get; protected set;}
        public CodeControlDescriptor Righe_CodPagamento {get; protected set;}
        public CodeControlDescriptor Righe_IdBanca {get; protected set;}
        public CodeControlDescriptor Righe_IdAgente {get; protected set;}
        public CodeControlDescriptor Righe_CodCategoria {get; protected set;}
        public CodeControlDescriptor Righe_Contropartita {get; protected set;}
        public CodeControlDescriptor Righe_CodIva { get; protected set; }
        public CodeControlDescriptor Righe_SezIva { get; protected set; }
        public CodeControlDescriptor Righe_CodLingua {get; protected set;}
        public CodeControlDescriptor Righe_IdVettore {get; protected set;}
        public CodeControlDescriptor Righe_CodPorto {get; protected set;}
        public CodeControlDescriptor Righe_CodTipologiaFatturazione {get; protected set;}
        public CodeControlDescriptor Righe_CodContoCDC {get; protected set;}
        public CodeControlDescriptor Righe_CodContoCOM {get; protected set;}
        public CodeControlDescriptor Righe_CodLineaBusiness {get; protected set;}
        public CodeControlDescriptor Righe_CodCGF {get; protected set;}
        public CodeControlDescriptor Righe_SoggettoB2B { get; protected set; }
        public NumericControlDescriptor PercSconto1 {get; protected set;}
        public NumericControlDescriptor PercSconto2 {get; protected set;}
        public NumericControlDescriptor PercSconto3 {get; protected set;}
        public NumericControlDescriptor PercSconto4 {get; protected set;}
        public GridControlDescriptor Righe {get; protected set;}

        /// <summary>
        /// A typed view of the base `mEntity`; a direct cast, so an entity of another type throws
        /// `InvalidCastException`, while a null `mEntity` yields null.
        /// </summary>
        public ModificheMassiveAnagraficheEntity Entity
        {
            get
            { return (ModificheMassiveAnagraficheEntity)mEntity; }
        }

        /// <summary>
        /// One-time setup of the server command and of lookup views, masks and browse filters that
        /// do not depend on the record type; type-dependent view names are set later by
        /// `ImpostaViewName`.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand=CreateCommand<ActionViewCommand>();
            // Hiding `Tutti` and `ClientiFornitori` leaves only single types to pick, which are
            // the only cases (`Cliente`, `Fornitore`, `Lead`) that the type-dependent switches
            // below handle.
            TipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.Tutti);
            TipoAnagrafica.HiddenValues.Add((int)TipoAnagraficaClienteFornitoreLeads.ClientiFornitori);
            IdAgente.ViewName = "AnagraficaAgenti";
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente.BrowserFilter = IdAgente_BrowserFilter;
            // Rows cannot be added or deleted by hand; the grid is filled only by the "Refresh"
            // server action and emptied by Save, Clean or Cancel.
            Righe.AllowAddNew = false;
            Righe.AllowDelete = false;
            Righe.BeforeDataEdit = Righe_BeforeDataEdit;
            Righe_Contropartita.ViewName = "PianoDeiContiSoloSottoconti";
            Righe_Contropartita.BrowserStart = UIUtility.BrowserStartPDC;
            Righe_Contropartita.BrowserFilter = Righe_Contropartita_BrowserFilter;
            Righe_CodIva.ViewName = "AliquoteIvaNonIndetraibili";
            Righe_CodArea.ViewName = "Aree";
            Righe_CodNazione.ViewName = "Nazioni";
            Righe_CodDivisa.ViewName = "Divise";
            Righe_CodPagamento.ViewName = "CondizioniPagamento";
            Righe_IdBanca.ViewName = "BancheDittaLinked";
            Righe_IdAgente.ViewName = "AnagraficaAgenti";
            Righe_IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // The grid agent column reuses the header agent filter, so both lookups apply the same
            // validity-date rule.
            Righe_IdAgente.BrowserFilter = IdAgente_BrowserFilter;
            Righe_CodDivisa.ViewName = "Divise";
            Righe_CodLingua.ViewName = "Lingue";
            Righe_CodPorto.ViewName = "Porti";
            Righe_CodTipologiaFatturazione.ViewName = "TipologieFatturazione";
            Righe_CodLineaBusiness.ViewName = "UnitaBusiness";
            Righe_CodCGF.ViewName = "CondizioniGeneraliFornitura";
            Righe_IdVettore.ViewName = "AnagraficaVettori";
            Righe_IdVettore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Righe_IdVettore.BrowserFilter = Righe_CodIdVettore_BrowserFilter;
            Righe_CodContoCDC.ViewName = "PianoContiAnaliticoSottCdc";
            // The same analytic-account mask, taken from the current user context, is applied to
            // both the CDC and the COM account columns.
            Righe_CodContoCDC.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            Righe_CodContoCDC.BrowserStart = UIUtility.BrowserStartPDCA;
            Righe_CodContoCDC.BrowserFilter = ContoAnalitico_BrowserFilter;
            Righe_CodContoCOM.ViewName = "PianoContiAnaliticoSottCom";
            Righe_CodContoCOM.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            Righe_CodContoCOM.BrowserStart = UIUtility.BrowserStartPDCA;
            Righe_CodContoCOM.BrowserFilter = ContoAnalitico_BrowserFilter;
        }

        /// <summary>
        /// Runs after each load. The counterpart mask comes from the loaded entity, discount fields
        /// are unlocked up to `NumeroSconti`, and the view names and filter flags are aligned with
        /// the loaded `TipoAnagrafica`.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            Righe_Contropartita.Mask = Entity.MaskConto;
            AbilitaSconti();
            ImpostaLimitiPercentuali();
            ImpostaViewName();
            Gestisci_SoloPercipienti();
            Gestisci_SoloRID();
        }

        /// <summary>
        /// Only "Save" is intercepted. A No answer returns a list holding a single warning instead
        /// of the base result, and a Yes answer defers to the base class. Every other action
        /// returns null without consulting the base class.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Save")
            {
                var res = ClientCommand.ShowUserMessage(new TextItem("Si vuole procedere con l'aggiornamento massivo ?", -1), UserMessageButton.YesNo);
                if (res == UserMessageResult.No)
                {
                    var msg = new MessageList();
                    msg.Add(new MessageItem("Operazione Annullata", -1, MessageType.Warning));
                    return msg;
                }
                return base.OnBeforeAction(action);
            }
            return null;
        }

        /// <summary>
        /// `CMReplicaValore` needs a current grid row that is also selected; since any cell edit
        /// selects its row, this means the user has touched or ticked that row. Every other action
        /// is always allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {

            var currentItem = Righe.CurrentItem as AnagrafichedaModificare;

            if (action == "CMReplicaValore")
            {
                if (currentItem == null)
                    return false;

                if (currentItem.IsSelected == TempTableColumnIsSelected.Unselected)
                    return false;

                return true;
            }
            
            return true;
        }

        protected override void OnAction(string action)
        {
            // After the server fills the rows, the type is locked while rows exist, because view
            // names and hidden columns depend on it. The columns are then reset for that type.
            if (action == "Refresh")
            {
                mServerCommand.ExecuteAction("Refresh", Entity);
                TipoAnagrafica.IsReadOnly = !Entity.AnagrafichedaModificare.IsEmpty;
                ImpostaVisibilitaColonne();
                return;
            }
            if (action == "Save")
            {
                // After a successful server save, the rows are dropped and the type is unlocked so
                // a new selection can start.
                mServerCommand.ExecuteAction("Save", Entity);
                Entity.AnagrafichedaModificare = null;
                TipoAnagrafica.IsReadOnly = false;
            }
            else if (action == "CMReplicaValore")
            {
                // The client returns the name of the grid column to replicate; a null reply or the
                // selection column itself ends the action without contacting the server.
                Entity.NomeProprietaDaModificare = ClientCommand.CustomCommand<string>("ReplicaValore", null);

                if (Entity.NomeProprietaDaModificare == null || Entity.NomeProprietaDaModificare == "IsSelected")
                    return;

                var currentItem = Righe.CurrentItem as AnagrafichedaModificare;
                if (currentItem != null)
                {
                    // Description columns are paired with the id column that backs them, so the
                    // server receives both the id and the shown text. For example,
                    // "RagioneSocialeAgente" sets the link name to "IdAgente" and copies that
                    // row's agent id and name. "TipoIncasso" is read as an int and boxed; any
                    // other column is copied as is.
                    switch (Entity.NomeProprietaDaModificare)
                    {
                        case "RagioneSocialeAgente":
                            Entity.NomeLinkDataValueDaModificare = "IdAgente";
                            Entity.ValoreLinkDataValueDaModificare = currentItem.Field<object>(Entity.NomeLinkDataValueDaModificare);
                            Entity.ValoreProprietaDaModificare = currentItem.Field<object>(Entity.NomeProprietaDaModificare);
                            break;
                        case "DescrizioneBanca":
                            Entity.NomeLinkDataValueDaModificare = "IdBancaDitta";
                            Entity.ValoreLinkDataValueDaModificare = currentItem.Field<object>(Entity.NomeLinkDataValueDaModificare);
                            Entity.ValoreProprietaDaModificare = currentItem.Field<object>(Entity.NomeProprietaDaModificare);
                            break;
                        case "RagioneSocialeVettore":
                            Entity.NomeLinkDataValueDaModificare = "IdVettore1";
                            Entity.ValoreLinkDataValueDaModificare = currentItem.Field<object>(Entity.NomeLinkDataValueDaModificare);
                            Entity.ValoreProprietaDaModificare = currentItem.Field<object>(Entity.NomeProprietaDaModificare);
                            break;
                        case "RagioneSocialeVettore2":
                            Entity.NomeLinkDataValueDaModificare = "IdVettore2";
                            Entity.ValoreLinkDataValueDaModificare = currentItem.Field<object>(Entity.NomeLinkDataValueDaModificare);
                            Entity.ValoreProprietaDaModificare = currentItem.Field<object>(Entity.NomeProprietaDaModificare);
                            break;
                        case "RagioneSocialeVettore3":
                            Entity.NomeLinkDataValueDaModificare = "IdVettore3";
                            Entity.ValoreLinkDataValueDaModificare = currentItem.Field<object>(Entity.NomeLinkDataValueDaModificare);
                            Entity.ValoreProprietaDaModificare = currentItem.Field<object>(Entity.NomeProprietaDaModificare);
                            break;
                        case "TipoIncasso":
                            Entity.ValoreProprietaDaModificare = (object) currentItem.Field<int>(Entity.NomeProprietaDaModificare);
                            break;
                        default:
                            Entity.ValoreProprietaDaModificare = currentItem.Field<object>(Entity.NomeProprietaDaModificare);
                            break;
                    }
                }

                // `FlagFluida` is replicated only when the Fluida module is licensed and the
                // current row's value is true, so this path can set the flag on other rows but
                // never clear it.
                if (Entity.NomeProprietaDaModificare == "FlagFluida")
                {
                    if ((LicenseHelper.IsEnabled(ModuliGestionali.Fluida)) && (bool) Entity.ValoreProprietaDaModificare)
                        mServerCommand.ExecuteAction("ReplicaValore", Entity);
                    return;
                }

                mServerCommand.ExecuteAction("ReplicaValore", Entity);
            }
            else if (action == "Clean" || action == "Cancel")
            {
                // Discarding the rows unlocks the type, just as after Save.
                Entity.AnagrafichedaModificare = null;
                TipoAnagrafica.IsReadOnly = false;
            }
        }

        /// <summary>
        /// A type change re-applies everything that depends on the type: lookup views, hidden grid
        /// columns, and the editability and value of `SoloPercipienti` and `SoloRID`.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "TipoAnagrafica")
            {
                ImpostaViewName();
                ImpostaVisibilitaColonne();
                Gestisci_SoloPercipienti();
                Gestisci_SoloRID();
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            var currentItem = e.CurrentItem as AnagrafichedaModificare;

            // Editing any cell other than the selection column marks its row as selected, so
            // edited rows count as selected without a separate tick.
            if (e.Property != "IsSelected")
                currentItem.IsSelected = TempTableColumnIsSelected.Selected;

            // A change to `Percipiente` may need to clear the dependent withholding codes.
            if (e.Property == "Percipiente")
                OnDataSlaveChanged_Percipiente();
        }

        /// <summary>
        /// Reads the row from `Righe.CurrentItem` rather than from the event. When `Percipiente` is
        /// false, it zeroes the three codes that `Righe_BeforeDataEdit` also keeps locked for
        /// non-percipient rows.
        /// </summary>
        private void OnDataSlaveChanged_Percipiente()
        {
            var currentItem = ((ListControlDescriptorBase) Righe).CurrentItem as AnagrafichedaModificare;
            if ((currentItem != null) && (!currentItem.Percipiente))
            {
                currentItem.CodLavAutPercipiente = 0;
                currentItem.CodLavAutSpese = 0;
                currentItem.CodLavAutBolli = 0;
            }
        }

        /// <summary>
        /// Setting `CancelMessage` blocks the cell edit and shows "Campo non editabile". The three
        /// withholding codes are editable only on percipient rows. `FlagFluida` is editable only
        /// when the Fluida module is licensed, the type is `Cliente` and the row has no `IdFluida`
        /// yet.
        /// </summary>
        private void Righe_BeforeDataEdit(BeforeDataEditArg obj)
        {
            var cancelMessage = new TextItem("Campo non editabile", -1);
            var currentItem = obj.CurrentItem as AnagrafichedaModificare;
            switch (obj.Property)
            {
                case "CodLavAutPercipiente":
                case "CodLavAutSpese":
                case "CodLavAutBolli":
                    if (!currentItem.Percipiente)
                        obj.CancelMessage = cancelMessage;
                    break;
                case "FlagFluida":
                    {
                        if ((!LicenseHelper.IsEnabled(ModuliGestionali.Fluida)) || 
                            (Entity.TipoAnagrafica != TipoAnagraficaClienteFornitoreLeads.Cliente) ||
                            (!string.IsNullOrWhiteSpace(currentItem.IdFluida)))
                        {
                            obj.CancelMessage = cancelMessage;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Points the row-name, category and VAT-section lookups at the views for the current type.
        /// `Lead` uses the customer category views and leaves `Righe_SezIva` as it was.
        /// </summary>
        private void ImpostaViewName()
        {
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                    Righe_RagioneSociale.ViewName = "AnagraficaClienti";
                    CodCategoria.ViewName = "CategorieClienti";
                    Righe_CodCategoria.ViewName = "CategorieClienti";
                    Righe_SezIva.ViewName = "SezionaliIvaAttivi";
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    Righe_RagioneSociale.ViewName = "AnagraficaFornitori";
                    CodCategoria.ViewName = "CategorieFornitori";
                    Righe_CodCategoria.ViewName = "CategorieFornitori";
                    Righe_SezIva.ViewName = "SezionaliIvaPassivi";
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Lead:
                    Righe_RagioneSociale.ViewName = "AnagraficaLeads";
                    CodCategoria.ViewName = "CategorieClienti";
                    Righe_CodCategoria.ViewName = "CategorieClienti";
                    break;
            }
        }

        /// <summary>
        /// Limits counterpart accounts to those whose `TipoCliFor` equals
        /// `TipoAnagraficaOperativa.Cliente`, whatever the record type. With validity dates on, the
        /// forced pattern combines the two date parameters by name. An account then matches if its
        /// end date is on or after the application date or is null, and it must still meet the type
        /// condition.
        /// </summary>
        protected virtual void Righe_Contropartita_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", "STDPianoDeiConti", DataType.Int, Operator.Equal, TipoAnagraficaOperativa.Cliente));

            if (Entity.AbilitaGestioneDateValidita)
            {
                filter.Filters.ForceWherePattern = "((DataFineValidita OR FineValiditaNulla) AND TipoCliFor)";
                filter.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                filter.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// With validity dates on, agents qualify if their end date is on or after the application
        /// date, with the time part dropped by `.Date`, or if it is null; otherwise the browse is
        /// left unfiltered.
        /// </summary>
        private void IdAgente_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione.Date));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Applies the same end-date rule as the agent filter to carriers, with `.Date` dropping
        /// the time part; the parameter names must match the forced pattern.
        /// </summary>
        private void Righe_CodIdVettore_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione.Date));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Applies the end-date rule to the analytic chart of accounts for both the CDC and COM
        /// columns, comparing with the full application date value.
        /// </summary>
        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Maps the discount number 1 to 4 to its field; any other number matches no case and
        /// changes nothing.
        /// </summary>
        private void ControlloSconto(int numeroSconto, bool isReadOnly)
        {
            switch (numeroSconto)
            {
                case 1:
                    PercSconto1.IsReadOnly = isReadOnly;
                    break;
                case 2:
                    PercSconto2.IsReadOnly = isReadOnly;
                    break;
                case 3:
                    PercSconto3.IsReadOnly = isReadOnly;
                    break;
                case 4:
                    PercSconto4.IsReadOnly = isReadOnly;
                    break;
            }
        }

        private void ImpostaVisibilitaColonne()
        {
            // Clearing first makes the result depend only on the current type, not on what an
            // earlier type hid. Any other type value leaves every column visible.
            Righe.HiddenColumns.Clear();
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaClienteFornitoreLeads.Cliente:
                    ImpostaVisibilitaColonneClienti();
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    ImpostaVisibilitaColonneFornitori();
                    break;
                case TipoAnagraficaClienteFornitoreLeads.Lead:
                    ImpostaVisibilitaColonneLeads();
                    break;
            }
        }

        /// <summary>
        /// Leads keep only the generic columns; banking, carriers, discounts, invoicing options,
        /// agent, withholding, payment and Fluida columns are all hidden.
        /// </summary>
        private void ImpostaVisibilitaColonneLeads()
        {
            Righe.HiddenColumns.Add("SezIvaDefault");
            Righe.HiddenColumns.Add("DescrizioneBanca");
            Righe.HiddenColumns.Add("RagioneSocialeVettore");
            Righe.HiddenColumns.Add("RagioneSocialeVettore2");
            Righe.HiddenColumns.Add("RagioneSocialeVettore3");
            Righe.HiddenColumns.Add("CodPorto");
            Righe.HiddenColumns.Add("CodTipologiaFatturazione");
            Righe.HiddenColumns.Add("DefaultContoCDC");
            Righe.HiddenColumns.Add("DefaultContoCOM");
            Righe.HiddenColumns.Add("LineaBusiness");
            Righe.HiddenColumns.Add("CondizioneGeneraleFornitura");
            Righe.HiddenColumns.Add("ScontoAValore");
            Righe.HiddenColumns.Add("Sconto1");
            Righe.HiddenColumns.Add("Sconto2");
            Righe.HiddenColumns.Add("Sconto3");
            Righe.HiddenColumns.Add("Sconto4");
            Righe.HiddenColumns.Add("AddebitaSpeseIncasso");
            Righe.HiddenColumns.Add("AddebitaIvaOmaggio");
            Righe.HiddenColumns.Add("AddebitaBolli");
            Righe.HiddenColumns.Add("StampaNoteArticolo");
            Righe.HiddenColumns.Add("ScadenzeinFattura");
            Righe.HiddenColumns.Add("FattureRiepilogate");
            Righe.HiddenColumns.Add("AccorpaArticoli");
            Righe.HiddenColumns.Add("AccorpaServizi");
            Righe.HiddenColumns.Add("IdAgente");
            Righe.HiddenColumns.Add("IdBancaDitta");
            Righe.HiddenColumns.Add("IdVettore1");
            Righe.HiddenColumns.Add("IdVettore2");
            Righe.HiddenColumns.Add("IdVettore3");
            Righe.HiddenColumns.Add("SoggettoB2B");
            Righe.HiddenColumns.Add("CodRegime");
            Righe.HiddenColumns.Add("GiorniRitardoDF");
            Righe.HiddenColumns.Add("RatingDF");
            Righe.HiddenColumns.Add("VoceFinanziariaDF");
            Righe.HiddenColumns.Add("Percipiente");
            Righe.HiddenColumns.Add("CodLavAutPercipiente");
            Righe.HiddenColumns.Add("CodLavAutSpese");
            Righe.HiddenColumns.Add("CodLavAutBolli");
            Righe.HiddenColumns.Add("InSospensione");
            Righe.HiddenColumns.Add("TipoIncasso");
            Righe.HiddenColumns.Add("CodCausaleIntra");
            Righe.HiddenColumns.Add("FlagFluida");
            Righe.HiddenColumns.Add("IdFluida");
        }

        /// <summary>
        /// Suppliers hide the merge, agent, collection type, B2B and Fluida columns, while the
        /// regime, withholding and suspension columns stay visible.
        /// </summary>
        private void ImpostaVisibilitaColonneFornitori()
        {
            Righe.HiddenColumns.Add("AccorpaServizi");
            Righe.HiddenColumns.Add("AccorpaArticoli");
            Righe.HiddenColumns.Add("RagioneSocialeAgente");
            Righe.HiddenColumns.Add("TipoIncasso");
            Righe.HiddenColumns.Add("SoggettoB2B");
            Righe.HiddenColumns.Add("FlagFluida");
            Righe.HiddenColumns.Add("IdFluida");

            Righe.HiddenColumns.Remove("CodRegime");
            Righe.HiddenColumns.Remove("CodLavAutPercipiente");
            Righe.HiddenColumns.Remove("CodLavAutSpese");
            Righe.HiddenColumns.Remove("CodLavAutBolli");
            Righe.HiddenColumns.Remove("InSospensione");

            if (Righe.HiddenColumns.Contains("CodCausaleIntra"))
                Righe.HiddenColumns.Remove("CodCausaleIntra");
        }

        /// <summary>
        /// Customers hide the regime, withholding and `IdFluida` columns. `TipoIncasso` is shown
        /// only when `SoloRID` is set. `FlagFluida` is shown only with a Fluida licence, and
        /// without one both Fluida columns are hidden.
        /// </summary>
        private void ImpostaVisibilitaColonneClienti()
        {
            Righe.HiddenColumns.Add("CodRegime");
            Righe.HiddenColumns.Add("Percipiente");
            Righe.HiddenColumns.Add("CodLavAutPercipiente");
            Righe.HiddenColumns.Add("CodLavAutSpese");
            Righe.HiddenColumns.Add("CodLavAutBolli");
            Righe.HiddenColumns.Add("IdFluida");

            Righe.HiddenColumns.Remove("InSospensione");
            Righe.HiddenColumns.Remove("SoggettoB2B");

            if (!Entity.SoloRID)
                Righe.HiddenColumns.Add("TipoIncasso");
            else
                Righe.HiddenColumns.Remove("TipoIncasso");

            if (Righe.HiddenColumns.Contains("CodCausaleIntra"))
                Righe.HiddenColumns.Remove("CodCausaleIntra");

            if (LicenseHelper.IsEnabled(ModuliGestionali.Fluida))
            {
                Righe.HiddenColumns.Remove("FlagFluida");
                return;
            }

            Righe.HiddenColumns.Add("FlagFluida");
            Righe.HiddenColumns.Add("IdFluida");
        }

        /// <summary>
        /// `SoloPercipienti` is editable only for suppliers; for other types it is locked and
        /// forced to false, so a value chosen for suppliers does not carry over to another type.
        /// </summary>
        private void Gestisci_SoloPercipienti()
        {
            if ((Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Fornitore))
            {
                SoloPercipienti.IsReadOnly = false;
                return;
            }
            SoloPercipienti.IsReadOnly = true;
            Entity.SoloPercipienti = false;
        }

        /// <summary>
        /// Mirrors `Gestisci_SoloPercipienti` for customers. Resetting `SoloRID` to false elsewhere
        /// also matters because `ImpostaVisibilitaColonneClienti` reads it to decide whether
        /// `TipoIncasso` is shown.
        /// </summary>
        private void Gestisci_SoloRID()
        {
            if ((Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente))
            {
                SoloRID.IsReadOnly = false;
                return;
            }
            SoloRID.IsReadOnly = true;
            Entity.SoloRID = false;
        }

        /// <summary>
        /// All four discount percentages are bounded to 0 to 100, including fields that stay
        /// read-only.
        /// </summary>
        protected void ImpostaLimitiPercentuali()
        {
            PercSconto1.MinValue = 0;
            PercSconto1.MaxValue = 100;
            PercSconto2.MinValue = 0;
            PercSconto2.MaxValue = 100;
            PercSconto3.MinValue = 0;
            PercSconto3.MaxValue = 100;
            PercSconto4.MinValue = 0;
            PercSconto4.MaxValue = 100;
        }

        /// <summary>
        /// Unlocks the first `NumeroSconti` discount fields and never locks any. For example, a
        /// value of 2 makes `PercSconto1` and `PercSconto2` editable and leaves 3 and 4 as they
        /// were. A value of 0 or less unlocks none, and numbers above 4 are ignored by
        /// `ControlloSconto`.
        /// </summary>
        protected void AbilitaSconti()
        {
            for (var i = 1; i <= Entity.NumeroSconti; i++)
            {
                ControlloSconto(i, false);
            }
        }
    }
}
