/*
 * Drives the edit form for a ScrittureBilanciEntity: a header holding causale, period, company and
 * currency, plus a grid of rows. OnInit binds lookup controls to their views and hooks the grid
 * callbacks. Header changes in OnDataChanged fetch related records through mServerCommand.AlbeTor
 * and refresh the exchange data. Row changes in OnDataSlaveChanged default each row's causale and
 * company, resolve accounts, and recompute counter-values and totals. Read-only flags, fixing
 * editability and visible columns are recomputed from CausaleScritturaEDI after loads and causale
 * changes, and a Save copies the header into the old* fields.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Pellarex.Consolidati
{
    public class ScrittureBilanciManager : UIManagerBase
    {
        #region Controles

        public CodeControlDescriptor CodCausale { get; protected set; }
        public CodeControlDescriptor Periodo { get; protected set; }
        public CodeControlDescriptor Azienda { get; protected set; }
        public CodeControlDescriptor RigheScrittura_CodCausale { get; protected set; }
        public CodeControlDescriptor RigheScrittura_CodAzienda { get; protected set; }
        public CodeControlDescriptor RigheScrittura_Conto { get; protected set; }
        public CodeControlDescriptor RigheScritture_CodAziendaCnt { get; protected set; }
        public GridControlDescriptor GridRigheScrittureBilanci { get; protected set; }
        public CodeControlDescriptor ValutaDoc { get; protected set; }
        public ControlDescriptor Fixing { get; protected set; }

        #endregion

        #region Members

        protected CardCommand mServerCommand;
        /// <summary>
        /// The old* fields hold header data captured after the last successful Save. The two
        /// objects start as empty instances rather than null, so the IsValid check in
        /// ImpostaDatiPrecedenti can run before any save.
        /// </summary>
        private CausaliScritture oldCausaleScrittura = new CausaliScritture();
        private PerimetroConsolidamento oldAzienda = new PerimetroConsolidamento();
        /// <summary>
        /// This stays null until the first Save, unlike the two fields above it.
        /// </summary>
        private CambioConsolidati oldCambioConsolidati;
        private string oldPeriodo;

        #endregion

        public ScrittureBilanciEntity Entity
        { 
            get{ return (this.mEntity as ScrittureBilanciEntity);}
        }                

        #region UIManager

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<CardCommand>();
            
            // Cells are vetted before edit, and totals are recomputed after a row is deleted.
            this.GridRigheScrittureBilanci.BeforeDataEdit = RigheScritture_BeforeDataEdit;
            this.GridRigheScrittureBilanci.AfterDelete = RigheScrittureBilanci_AfterDelete;
            this.ValutaDoc.ViewName = "Divise";
            // The currency starts locked; ImpostaInfoCausale unlocks it only when the causale
            // allows entries in foreign currency.
            this.ValutaDoc.IsReadOnly = true;

            this.CodCausale.ViewName = "CausaliScritture";
            this.Periodo.ViewName = "PeriodiBilanci";
            this.Azienda.ViewName = "PerimetroConsolidamento";

            this.RigheScrittura_CodCausale.ViewName = "CausaliScritture";
            this.RigheScrittura_CodAzienda.ViewName = "PerimetroConsolidamento";
            this.RigheScrittura_Conto.ViewName = "PianoDeiContiAggregato";
            // The account lookup is filtered to patrimonial accounts, excluding the profit/loss
            // account when one is configured.
            this.RigheScrittura_Conto.BrowserFilter = this.RigheScrittura_Conto_BrowserFilter;
            this.RigheScrittura_Conto.BrowserStart = UIUtility.BrowserStartPDCAggregato;
            // The account mask comes from the current user context, so it can differ per user.
            this.RigheScrittura_Conto.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);

            this.RigheScritture_CodAziendaCnt.ViewName = "PerimetroConsolidamentoTotale";            
            // The counterpart-company lookup excludes the company of the current row.
            this.RigheScritture_CodAziendaCnt.BrowserFilter = RigheScritture_CodAziendaCnt_BrowserFilter;

        }   

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // ImpostaInfoCausale locks CodCausale whenever a causale is present. The check below
            // then reopens it for a loaded entity in the Modified state, so the causale stays
            // locked only on entities in any other state.
            this.ImpostaInfoCausale();
            if (!string.IsNullOrEmpty(this.Entity.Causale) && this.Entity.EntityState == CardEntityState.Modified)
            {
                this.CodCausale.IsReadOnly = false;
            }

            this.ImpostaInfoValutaDocumento();
            this.ImpostaVisibilitaColonne();
        }

        /// <summary>
        /// Restores the header captured at the last Save: causale, period and company. If that
        /// causale is in foreign currency, it also restores the currency and exchange, then
        /// refreshes the dependent control state. It does nothing until a valid causale has been
        /// saved at least once.
        /// </summary>
        private void ImpostaDatiPrecedenti()
        {
            if (this.oldCausaleScrittura.IsValid)
            {
                RunWithoutNotification(() =>
                {
                    this.Entity.Causale = this.oldCausaleScrittura.CodCausale;
                    this.Entity.SetCausaleScrittura(this.oldCausaleScrittura);
                    this.Entity.Periodo = this.oldPeriodo;
                    this.Entity.Azienda = this.oldAzienda.CodiceAzienda;
                    this.Entity.DescrizioneAzienda = this.oldAzienda.Descrizione;

                    // The check reads the causale just restored by SetCausaleScrittura, not the
                    // one the entity had before.
                    if (this.Entity.CausaleScritturaEDI.ScritturaInDivisa)
                    {
                        this.Entity.Divisa = this.oldAzienda.CodiceDivisa;
                        this.Entity.SetCambioConsolidati(this.oldCambioConsolidati);
                        this.ImpostaInfoValutaDocumento();
                    }
                    this.ImpostaInfoCausale();
                });
            }
        }

        /// <summary>
        /// Each header property triggers a lookup and entity update. Period and company can change
        /// the applicable exchange, so for foreign-currency causali they re-run ImpostaInfoDivisa,
        /// which may ask before replacing it.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "Periodo":
                    PeriodiBilanci periodiBilanci = this.mServerCommand.AlbeTor.GetPeriodoBilancio(this.Entity.Periodo);
                    this.Entity.SetPeriodoBilanci(periodiBilanci);
                    // The exchange depends on both currency and period, so a new period may bring
                    // a different fixing.
                    if (this.Entity.CausaleScritturaEDI.ScritturaInDivisa)
                    {
                        this.ImpostaInfoDivisa(null);
                    }
                    break;
                case "Causale":
                    CausaliScritture causaleScrittura = this.mServerCommand.AlbeTor.GetCausaleScrittura(this.Entity.Causale);
                    this.Entity.SetCausaleScrittura(causaleScrittura);
                    this.ImpostaInfoCausale();
                    break;
                case "Azienda":
                    PerimetroConsolidamento perimetroConsolidamento = this.mServerCommand.AlbeTor.GetPerimetroConsolidamento(this.Entity.Azienda);
                    this.Entity.SetAzienda(perimetroConsolidamento);
                    if (this.Entity.CausaleScritturaEDI.ScritturaInDivisa)
                    {
                        this.ImpostaInfoDivisa(null);
                    }
                    RunWithoutNotification(() =>
                    {
                        // Rows take the new header company. This runs after the exchange refresh
                        // above, inside RunWithoutNotification.
                        this.Entity.SetAziendaRighe();
                    });
                    break;
                case "Divisa":
                    this.ImpostaInfoDivisa(null);
                    break;
                case "FixingPatrimoniale":
                case "FixingEconomico":
                    // Either fixing edit pushes both current values into the exchange object, then
                    // recalculates every row's exchange.
                    this.Entity.CambioConsolidatiEDI.SetFixing(this.Entity.FixingPatrimoniale, this.Entity.FixingEconomico);
                    RunWithoutNotification(() =>
                    {
                        this.Entity.CalcolaCambiRighe(true);
                    });
                    break;
            }
        }

        /// <summary>
        /// Handles edits to grid rows. Before acting on the edited property, any empty causale or
        /// company on the row is filled, but only when the changed property had no previous value.
        /// For example, a new row at index 3 copies the previous row's causale "X" if that row has
        /// one; at index 0, or when the previous value is empty, the header values are used.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave == "RigheScrittureBilanci")
            {
                ScrittureBilanciRiga riga = (e.CurrentItem as ScrittureBilanciRiga);
                int currRow = this.Entity.RigheScrittureBilanci.IndexOf(riga);
                if (string.IsNullOrEmpty(riga.Causale) && e.OldValue == null)
                {
                    if (currRow > 0 && this.Entity.RigheScrittureBilanci[currRow - 1] != null && !string.IsNullOrEmpty(this.Entity.RigheScrittureBilanci[currRow - 1].Causale))
                    {
                        riga.Causale = this.Entity.RigheScrittureBilanci[currRow - 1].Causale;
                        riga.DescrizioneCausale = this.Entity.RigheScrittureBilanci[currRow - 1].DescrizioneCausale;
                    }
                    else
                    {
                        riga.Causale = this.Entity.Causale;
                        riga.DescrizioneCausale = this.Entity.CausaleScritturaEDI.Descrizione;
                    }
                }
                if (string.IsNullOrEmpty(riga.Azienda) && e.OldValue == null)
                {
                    if (currRow > 0 && this.Entity.RigheScrittureBilanci[currRow - 1] != null && !string.IsNullOrEmpty(this.Entity.RigheScrittureBilanci[currRow - 1].Azienda))
                    {
                        riga.Azienda = this.Entity.RigheScrittureBilanci[currRow - 1].Azienda;
                        riga.DescrizioneAzienda = this.Entity.RigheScrittureBilanci[currRow - 1].DescrizioneAzienda;
                    }
                    else
                    {
                        riga.Azienda = this.Entity.Azienda;
                        riga.DescrizioneAzienda = this.Entity.DescrizioneAzienda;
                    }
                }
                switch (e.Property)
                {
                    case "Conto":
                        // A valid account fills the row from the chart of accounts. A non-empty
                        // but unknown code reverts to the previous code, or null if there was
                        // none. A cleared code resets the description and sets the nature to
                        // Nessuna.
                        PianoDeiContiAggregato pdcAggregato = this.mServerCommand.AlbeTor.GetPianoDeiContiAggregato(riga.Conto);
                        if (pdcAggregato.IsValid)
                        {
                            this.Entity.SetRigaConto(riga, pdcAggregato);
                        }
                        else if (!string.IsNullOrEmpty(riga.Conto))
                        {
                            riga.Conto = e.OldValue == null ? null : e.OldValue.ToString();
                        }
                        else
                        {
                            riga.DescrizioneConto = string.Empty;
                            riga.NaturaConto = NaturaContoAggregato.Nessuna;
                        }
                        this.Entity.SetRigaScrittura(riga);
                        // The company lookup column is shared by all rows, so this switches its
                        // view for every row until another account is chosen. Accounts of nature
                        // Conto search the full perimeter.
                        if (riga.NaturaConto == NaturaContoAggregato.Conto)
                        {
                            RigheScrittura_CodAzienda.ViewName = "PerimetroConsolidamentoTotale";
                        }
                        else
                        {
                            RigheScrittura_CodAzienda.ViewName = "PerimetroConsolidamento";
                        }
                        break;

                    case "ImportoDare":
                        // The counter-value in base currency is recomputed only when the amount
                        // really changed. A VB amount typed by hand therefore survives until its
                        // original amount is edited again; totals are refreshed either way.
                        if ((decimal)e.OldValue != riga.ImportoDare)
                        {
                            riga.ImportoDareVB = this.Entity.CalcolaControvaloreVB(riga.ImportoDare, riga.NaturaConto);
                        }
                        this.Entity.CalcolaTotali();
                        break;
                    case "ImportoAvere":
                        if ((decimal)e.OldValue != riga.ImportoAvere)
                        {
                            riga.ImportoAvereVB = this.Entity.CalcolaControvaloreVB(riga.ImportoAvere, riga.NaturaConto);
                        }
                        this.Entity.CalcolaTotali();
                        break;
                    case "ImportoDareVB":
                    case "ImportoAvereVB":
                        this.Entity.CalcolaTotali();
                        break;
                    case "Causale":
                        if (string.IsNullOrWhiteSpace(riga.Causale))
                        {
                            riga.DescrizioneCausale = string.Empty;
                        }
                        else
                        {
                            // The description comes from the last browser selection made on the
                            // column control, not from a fresh lookup of the typed code.
                            riga.DescrizioneCausale = this.RigheScrittura_CodCausale.LastBrowserResult.Description;
                        }
                        break;
                    case "Azienda":
                        if (string.IsNullOrWhiteSpace(riga.Azienda))
                        {
                            riga.DescrizioneAzienda = string.Empty;
                        }
                        else
                        {
                            riga.DescrizioneAzienda = this.RigheScrittura_CodAzienda.LastBrowserResult.Description;
                            
                        }
                        break;
                    case "AziendaControparte":
                        if (string.IsNullOrWhiteSpace(riga.AziendaControparte))
                        {
                            riga.DescrizioneAziendaControparte = string.Empty;
                        }
                        else
                        {
                            // The counterpart description is read from the counterpart control's
                            // last selection, not from RigheScrittura_CodAzienda.
                            riga.DescrizioneAziendaControparte = this.RigheScritture_CodAziendaCnt.LastBrowserResult.Description;
                        }
                        break;
                }
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Only a Save captures the header, so ImpostaDatiPrecedenti can restore the values of
            // the last saved entry.
            if (action == "Save")
            {
                this.oldCausaleScrittura = this.Entity.CausaleScritturaEDI;
                this.oldCambioConsolidati = this.Entity.CambioConsolidatiEDI;
                this.oldAzienda = this.Entity.AziendaEDI;
                this.oldPeriodo = this.Entity.Periodo;
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "RicalcolaScrittura":
                    this.RunWithoutNotification(() =>
                    {
                        this.Entity.CalcolaCambiRighe(true);
                    });
                    break;

                case "CMImportaRigheDaXls":
                    // The selection dialog is pre-filled with the current period and company. Its
                    // last argument is true only for a new entity.
                    SelezioneBilancioConsolidatiEntity selezioneBilancio = this.mServerCommand.GetEntity<SelezioneBilancioConsolidatiEntity>("SelezioneBilancioConsolidati");
                    selezioneBilancio.Periodo = this.Entity.Periodo;
                    selezioneBilancio.Azienda = this.Entity.Azienda;

                    FileDaImportareResultConsolidati resultEntity = this.ClientCommand.ShowModal<FileDaImportareResultConsolidati>("SelezioneBilancioConsolidati", selezioneBilancio, null, null, this.Entity.EntityState == CardEntityState.Added);

                    // A null result means the dialog was dismissed; the message is shown and
                    // nothing on the entity changes.
                    if (resultEntity == null)
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Operazione interrotta dall'utente"));
                        break;
                    }
                    // Values from the import overwrite the header only when non-empty. For
                    // example, an empty Periodo in the result keeps the current one.
                    this.Entity.Azienda = string.IsNullOrEmpty(resultEntity.Azienda) ? this.Entity.Azienda : resultEntity.Azienda;
                    this.Entity.Periodo = string.IsNullOrEmpty(resultEntity.Periodo) ? this.Entity.Periodo : resultEntity.Periodo;
                    this.Entity.Divisa = string.IsNullOrEmpty(resultEntity.Divisa) ? this.Entity.Divisa : resultEntity.Divisa;

                    // The exchange is reloaded for the resulting currency and period and applied
                    // directly, without the confirmation that ImpostaInfoDivisa asks for.
                    CambioConsolidati cambioConsolidati = this.mServerCommand.AlbeTor.GetCambioConsolidati(this.Entity.Divisa, this.Entity.Periodo);
                    this.Entity.SetCambioConsolidati(cambioConsolidati);

                    if (resultEntity.Data.Contains("ScrittureBilanci"))
                    {
                        ScrittureBilanciRiga rigaCorrente = this.GridRigheScrittureBilanci.CurrentItem as ScrittureBilanciRiga;

                        // Imported rows are added relative to the row currently selected in the
                        // grid. Each row that could not be read is then reported separately with
                        // its own messages.
                        this.Entity.AddRigheImportate(resultEntity.Data.Get<List<ScrittureBilanciRiga>>("ScrittureBilanci"), rigaCorrente, false);
                        foreach (RigaScritturaConsolidatiImportata rigaErrata in resultEntity.RigheNonLette)
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Si è verificato un errore con l'importazione della riga {0}", -1, rigaErrata.IdRigaScrittura.ToString()), rigaErrata.MessageList);
                        }

                    }
                    else
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Si è verificato un Errore in fase di Importazione"));
                    }

                    break;
            }
        }
        
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "RicalcolaScrittura":
                    // Recalculation is offered only for entities that already exist, and import
                    // only once a causale is chosen.
                    return !(this.Entity.EntityState == CardEntityState.Added);

                case "CMImportaRigheDaXls":
                    return !string.IsNullOrEmpty(this.Entity.Causale);

                default:
                    return base.OnAllowAction(action);
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// A chosen causale locks its own field. The currency is editable only for causali that
        /// allow foreign-currency entries; after that, fixing editability and column visibility are
        /// refreshed.
        /// </summary>
        private void ImpostaInfoCausale()
        {
            this.CodCausale.IsReadOnly = !string.IsNullOrEmpty(this.Entity.Causale);
            this.ValutaDoc.IsReadOnly = !this.Entity.CausaleScritturaEDI.ScritturaInDivisa;
            ImpostaModificabilitaFixing();
            this.ImpostaVisibilitaColonne();
        }

        /// <summary>
        /// The fixing is editable only for a foreign-currency causale that allows fixing changes,
        /// in a currency other than the base one. For example, a document in the base currency
        /// keeps it locked even if the causale allows changes.
        /// </summary>
        private void ImpostaModificabilitaFixing()
        {
            if (this.Entity.CausaleScritturaEDI.ScritturaInDivisa)
            {
                this.Fixing.IsReadOnly = this.Entity.Divisa == this.Entity.ParametriAziendaConsolidatiEDI.DivisaBase || !this.Entity.CausaleScritturaEDI.AbilitaModificaFixing;
            }
            else
            {
                this.Fixing.IsReadOnly = true;
            }
        }
        
        private void RigheScritture_BeforeDataEdit(BeforeDataEditArg arg)
        {
            ScrittureBilanciRiga riga = arg.CurrentItem as ScrittureBilanciRiga;
            // Any cell is refused while the header has no company and the causale does not put the
            // company on the rows. The property checks below can then replace this message with a
            // more specific one.
            if (string.IsNullOrEmpty(this.Entity.Azienda) && !this.Entity.CausaleScritturaEDI.AziendaSulleRighe)
            {
                arg.CancelMessage = new TextItem("Impostare l'Azienda in Testata");
            }

            switch (arg.Property)
            {
                case "AziendaCnt":
                    if (!this.Entity.CausaleScritturaEDI.AziendaControparte)
                    {
                        arg.CancelMessage = new TextItem("Campo non Editabile");
                        break;
                    }

                    // A counterpart can be picked only after the row has its main company, since
                    // the counterpart lookup filters on it.
                    if (this.Entity.CausaleScritturaEDI.AziendaControparte && string.IsNullOrEmpty(riga.Azienda))
                    {
                        arg.CancelMessage = new TextItem("Selezionare prima la ditta principale");
                    }
                    break;
                case "Causale":
                    if (!this.Entity.CausaleScritturaEDI.CausaleSulleRighe)
                    {
                        arg.CancelMessage = new TextItem("Campo non Editabile");
                    }
                    break;
                case "Azienda":
                    if (!this.Entity.CausaleScritturaEDI.AziendaSulleRighe)
                    {
                        arg.CancelMessage = new TextItem("Campo non Editabile");
                    }
                    break;
            }

        }
        private void RigheScritture_CodAziendaCnt_BrowserFilter(BrowserFilterArg arg)
        {
            ScrittureBilanciRiga righe = this.GridRigheScrittureBilanci.CurrentItem as ScrittureBilanciRiga;
            // This excludes the current row's company from the counterpart list, so a company
            // cannot be its own counterpart.
            arg.Filters.Add(new DataParameter("Azienda", "CodAzienda", "CNSPerimetroConsolidamento", DataType.String, Operator.NotEqual, righe.Azienda));
        }

        private void RigheScrittureBilanci_AfterDelete(AfterDeleteArg arg)
        {
            this.Entity.CalcolaTotali();
        }

        private void RigheScrittura_Conto_BrowserFilter(BrowserFilterArg arg)
        {
            // The lookup is restricted to patrimonial accounts. When a profit/loss account is
            // configured, it is also excluded, and the forced pattern joins both filters with
            // "and".
            arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Decimal, Operator.Equal, TipologiaContoAggregato.ContoPatrimoniale));
            if (!string.IsNullOrEmpty(this.Entity.ParametriAziendaConsolidatiEDI.ContoUtilePerdita))
            {
                arg.Filters.Add(new DataParameter("UtilePerdita", "CodConto", "CNSPianoDeiConti", DataType.String, Operator.NotEqual, this.Entity.ParametriAziendaConsolidatiEDI.ContoUtilePerdita));
                arg.Filters.ForceWherePattern = "TipoConto and UtilePerdita";
            }
        }

        /// <summary>
        /// Applies the exchange for the current currency and period, fetching it when none is
        /// passed; it does nothing with no currency or an invalid exchange. With no rows, the
        /// exchange is applied silently. With rows, a prompt appears only if either fixing differs,
        /// and only a Yes replaces it and recalculates every row. For example, a current economic
        /// fixing of 1.10 against a fetched 1.12 asks the user; equal fixings leave the entity
        /// untouched.
        /// </summary>
        private void ImpostaInfoDivisa(CambioConsolidati cambioConsolidatiNuovo)
        {
            if (string.IsNullOrWhiteSpace(this.Entity.Divisa)) { return; }

            if (cambioConsolidatiNuovo == null)
            {
                cambioConsolidatiNuovo = this.mServerCommand.AlbeTor.GetCambioConsolidati(this.Entity.Divisa, this.Entity.Periodo);
            }
            if (cambioConsolidatiNuovo.IsValid)
            {
                if (this.Entity.RigheScrittureBilanci.Count > 0)
                {
                    if (cambioConsolidatiNuovo.FixingEconomico != this.Entity.CambioConsolidatiEDI.FixingEconomico ||
                        cambioConsolidatiNuovo.FixingPatrimoniale != this.Entity.CambioConsolidatiEDI.FixingPatrimoniale)
                    {
                        UserMessageResult scelta = this.ClientCommand.ShowUserMessage(new TextItem("Il cambio del documento è diverso dal cambio attualmente in uso.\nSi desidera modificare il valore ed effetture il ricalcolo dei controvalori?"), UserMessageButton.YesNo);
                        if (scelta == UserMessageResult.Yes)
                        {
                            this.Entity.SetCambioConsolidati(cambioConsolidatiNuovo);
                            this.ImpostaInfoValutaDocumento();
                            RunWithoutNotification(() =>
                            {
                                this.Entity.CalcolaCambiRighe(true);
                            });
                        }
                    }

                }
                else
                {
                    this.Entity.SetCambioConsolidati(cambioConsolidatiNuovo);
                    this.ImpostaInfoValutaDocumento();
                }
            }
        }

        /// <summary>
        /// This runs only when the document currency is valid. It then registers that currency's
        /// format under "Valuta" and refreshes the fixing and column state; otherwise the previous
        /// format stays in place.
        /// </summary>
        protected virtual void ImpostaInfoValutaDocumento()
        {
            if (this.Entity.CambioConsolidatiEDI.ValutaDocumento.IsValid)
            {
                this.FormatInfoList["Valuta"] = this.Entity.CambioConsolidatiEDI.ValutaDocumento.FormatInfoValuta;
                ImpostaModificabilitaFixing();
                ImpostaVisibilitaColonne();
            }

        }

        /// <summary>
        /// Rebuilds the hidden-column list from scratch, hiding the pairs the causale does not use.
        /// The VB counter-value columns stay hidden unless the document is in a foreign currency.
        /// If the causale is not valid, the list stays empty and every column shows.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonne()
        {
            this.GridRigheScrittureBilanci.HiddenColumns.Clear();
            if (this.Entity.CausaleScritturaEDI.IsValid)
            {
                if (this.Entity.DocumentoInDivisa)
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("ImportoDareVB");
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("ImportoAvereVB");
                }
                else
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("ImportoDareVB");
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("ImportoAvereVB");
                }
                if (!this.Entity.CausaleScritturaEDI.AziendaControparte)
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("DescrizioneAziendaControparte");
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("AziendaControparte");
                }
                else
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("DescrizioneAziendaControparte");
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("AziendaControparte");
                }
                if (!this.Entity.CausaleScritturaEDI.CausaleSulleRighe)
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("DescrizioneCausale");
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("Causale");
                }
                else
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("DescrizioneCausale");
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("Causale");
                }
                if (!this.Entity.CausaleScritturaEDI.AziendaSulleRighe)
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("DescrizioneAzienda");
                    this.GridRigheScrittureBilanci.HiddenColumns.Add("Azienda");
                }
                else
                {
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("DescrizioneAzienda");
                    this.GridRigheScrittureBilanci.HiddenColumns.Remove("Azienda");
                }
            }
        }
        #endregion
    }
}
