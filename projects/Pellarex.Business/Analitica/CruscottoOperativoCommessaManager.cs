/*
 * Drives the UI of a per-Commessa operational dashboard. OnInit creates the server command and
 * configures the lookup fields, combo and grids. OnDataLoaded sets read-only flags and decides
 * which dynamic containers are hidden. OnDataChanged keeps Causale, Commessa, Sottocommessa,
 * Anagrafica and LineaBusiness consistent by reading from the server. OnAction either refreshes
 * the entity on the server or opens a card for the row selected in one of the grids. All handlers
 * share the Entity and mServerCommand, so OnInit must run before any data-change or action
 * handler.
 */
using System;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.ProduzioneAvanzata;

namespace Pellarex.Analitica {
    public class CruscottoOperativoCommessaManager : UIManagerBase {
        /// <summary>
        /// Created in OnInit and used for every server read: AlbeTor lookups, the
        /// ControlloAvanzamentoFasi detail entity and the Refresh action. Any handler reached
        /// before OnInit would dereference null.
        /// </summary>
        protected DataViewCommand mServerCommand;
        /// <summary>
        /// The `as` cast yields null if mEntity is another type, and no handler checks for that
        /// before reading properties.
        /// </summary>
        public CruscottoOperativoCommessaEntity Entity { get { return this.mEntity as CruscottoOperativoCommessaEntity; } }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        public CodeControlDescriptor Anagrafica { get; protected set; }
        public CodeControlDescriptor LineaProdotto { get; protected set; }
        public CodeControlDescriptor LineaBusiness { get; protected set; }
        public CodeControlDescriptor Articolo { get; protected set; }
        public ComboControlDescriptor TipoControparte { get; protected set; }
        public ChecklistControlDescriptor StatoChiusura { get; protected set; }
        public ListViewControlDescriptor TesteContabilita { get; protected set; }
        public ListViewControlDescriptor RigheContabilita { get; protected set; }
        public ListViewControlDescriptor TesteDocumenti { get; protected set; }
        public ListViewControlDescriptor RigheDocumenti { get; protected set; }
        public ListViewControlDescriptor TesteMagazzino { get; protected set; }
        public ListViewControlDescriptor RigheMagazzino { get; protected set; }
        public ListViewControlDescriptor TesteProduzione { get; protected set; }
        public ListViewControlDescriptor RigheProduzione { get; protected set; }
        public ControlDescriptor SoloRigheCommessa { get; protected set; }
        public ListViewControlDescriptor TesteAvanzamentoFasi { get; protected set; }
        public ListViewControlDescriptor AvanzamentoFasiSlave { get; protected set; }
        public ListViewControlDescriptor TestePreventivi { get; protected set; }
        public ListViewControlDescriptor TesteExtracontabili { get; protected set; }
        public ListViewControlDescriptor TesteTimeSheet { get; protected set; }

        /// <summary>
        /// Names of the six Provvisorie containers. OnDataLoaded hides all six when
        /// VisualizzaProvvisorie is false. When it is true, ImpostaVisibilitaDynamic reconsiders
        /// only the PN, FE and FR containers, so NCE, RC and NCR then stay visible.
        /// </summary>
        const string DCNAME_PNPROVVISORIE = "PNProvvisorie";
        const string DCNAME_FEPROVVISORIE = "FattureEmesseProvvisorie";
        const string DCNAME_NCEPROVVISORIE = "NoteCreditoEmesseProvvisorie";
        const string DCNAME_RCPROVVISORIE = "RicevuteFiscaliProvvisorie";
        const string DCNAME_FRPROVVISORIE = "FattureRicevuteProvvisorie";
        const string DCNAME_NCRPROVVISORIE = "NoteCreditoRicevuteProvvisorie";

        public CruscottoOperativoCommessaManager() : base() { }

        /// <summary>
        /// Runs once before data is shown. Anagrafica starts read-only with the generic view, and
        /// only OnDataChanged_TipoControparte unlocks it.
        /// </summary>
        public override void OnInit() {
            this.mServerCommand = CreateCommand<DataViewCommand>();
            this.Commessa.ViewName = "Commesse";
            this.Commessa.BrowserFilter = this.Commessa_BrowserFilter;
            this.Sottocommessa.ViewName = "SottoCommesse";
            this.Sottocommessa.BrowserFilter = this.Sottocommessa_BrowserFilter;
            this.Anagrafica.ViewName = "Anagrafiche";
            this.Anagrafica.IsReadOnly = true;
            this.Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // Removes Nessuno from the combo's choices, so the user can pick only a real
            // counterpart type.
            this.TipoControparte.HiddenValues.Add((int)Pellarex.Enum.TipoControparte.Nessuno);
            this.LineaProdotto.ViewName = "LineeProdotto";
            this.LineaBusiness.ViewName = "UnitaBusiness";
            this.Articolo.ViewName = "AnagraficaArticoli";
            this.TesteContabilita.AllowFilterBar = true;
            this.RigheContabilita.AllowFilterBar = true;
            this.TesteDocumenti.AllowFilterBar = true;
            this.RigheDocumenti.AllowFilterBar = true;
            this.TesteMagazzino.AllowFilterBar = true;
            this.RigheMagazzino.AllowFilterBar = true;
            this.TesteProduzione.AllowFilterBar = true;
            this.RigheProduzione.AllowFilterBar = true;
            this.TesteAvanzamentoFasi.AllowFilterBar = true;
            // Opening a detail from this slave list shows the ControlloAvanzamentoFasi item. Its
            // entity comes from the callback below, which may cancel the opening instead.
            this.AvanzamentoFasiSlave.DetailItemName = "ControlloAvanzamentoFasi";
            this.AvanzamentoFasiSlave.AllowFilterBar = true;
            this.AvanzamentoFasiSlave.OnDetailGetEntity = AvanzamentoFasiSlave_OnDetailGetEntity;
            this.TestePreventivi.AllowFilterBar = true;
            this.TesteExtracontabili.AllowFilterBar = true;
            this.TesteTimeSheet.AllowFilterBar = true;
        }
        /// <summary>
        /// Runs after every load, so visibility always reflects the current entity rather than the
        /// previous one.
        /// </summary>
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            this.LineaProdotto.IsReadOnly = !this.Entity.GestioneLineaProdotto;
            this.LineaBusiness.IsReadOnly = !this.Entity.GestioneLineaBusiness;
            // Clearing first stops containers hidden by an earlier load from staying hidden.
            // ImpostaVisibilitaDynamic only appends to this list, so it must run after the clear.
            this.DynamicContainers.HiddenContainers.Clear();
            // When this branch hides the Provvisorie containers, ImpostaVisibilitaDynamic skips
            // its own Provvisorie block, so no name is added twice.
            if (!this.Entity.VisualizzaProvvisorie) {
                this.DynamicContainers.HiddenContainers.Add(DCNAME_PNPROVVISORIE);
                this.DynamicContainers.HiddenContainers.Add(DCNAME_FEPROVVISORIE);
                this.DynamicContainers.HiddenContainers.Add(DCNAME_NCEPROVVISORIE);
                this.DynamicContainers.HiddenContainers.Add(DCNAME_RCPROVVISORIE);
                this.DynamicContainers.HiddenContainers.Add(DCNAME_FRPROVVISORIE);
                this.DynamicContainers.HiddenContainers.Add(DCNAME_NCRPROVVISORIE);
            }
            ImpostaVisibilitaDynamic();
        }
        /// <summary>
        /// Only CMVisualizzaANAComDaDoc is gated here: it is disabled when the movement type is
        /// NonMovimentabile. Every other action is decided by the base class.
        /// </summary>
        protected override bool OnAllowAction(string action) {
            if (action == "CMVisualizzaANAComDaDoc") {
                return this.Entity.TipoMovimentazione != TipoMovimentazioneCruscottoCommessa.NonMovimentabile;
            }
            return base.OnAllowAction(action);
        }
        /// <summary>
        /// The base class handles the change first. Properties not listed here get only the base
        /// handling.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
            switch (e.Property) {
                case "Causale": this.OnDataChanged_Causale(); break;
                case "Commessa": this.OnDataChanged_Commessa(); break;
                case "Anagrafica": this.OnDataChanged_Anagrafica(); break;
                case "TipoControparte": this.OnDataChanged_TipoControparte(); break;
            }
        }
        /// <summary>
        /// The base handler always runs first. An action name not listed here does nothing further
        /// in this class.
        /// </summary>
        protected override void OnAction(string action) {
            base.OnAction(action);
            switch (action) {
                case "Refresh": this.OnAction_Refresh(); break;
                case "CMVisualizzaPrimaNota": this.OnAction_CMVisualizzaPrimaNota(); break;
                case "CMVisualizzaANAComDaCOG": this.OnAction_CMVisualizzaANAComDaCog(); break;
                case "CMVisualizzaDocumento": this.OnAction_VisualizzaDocumento(); break;
                case "CMVisualizzaANAComDaDoc": this.OnAction_VisualizzaANAComDaDoc(); break;
                case "CMVisualizzaMovimento": this.OnAction_CMVisualizzaMovimento(); break;
                case "CMVisualizzaANAComDaMAG": this.OnAction_VisualizzaANAComDaMAG(); break;
                case "CMVisualizzaOrdine": this.OnAction_CMVisualizzaOrdine(); break;
                case "CMVisualizzaAvanzamentoFase": this.OnAction_CMVisualizzaAvanzamentoFase(); break;
                case "CMVisualizzaPreventivo": this.OnAction_CMVisualizzaPreventivo(); break;
                case "CMVisualizzaANAComDaPrev": this.OnAction_VisualizzaANAComDaPrev(); break;
                case "CMVisualizzaANAComExtra": this.OnAction_VisualizzaANAComExtra(); break;
                case "CMVisualizzaTimeSheet": this.OnAction_CMVisualizzaTimeSheet(); break;
                case "CMVisualizzaANAComDaTime": this.OnAction_VisualizzaANAComDaTimeSheet(); break;
            }
        }

        // Gestione visualizzazione dei campi dinamici
        private void ImpostaVisibilitaDynamic() {
            if (!this.Entity.DictItemVisibility["OrdiniCliente"])
                this.DynamicContainers.HiddenContainers.Add("OrdiniCliente");
            if (!this.Entity.DictItemVisibility["DdtEmessi"])
                this.DynamicContainers.HiddenContainers.Add("DDTEmessi");
            // Paired check: FattureEmesse is hidden only when both flags are false. If only
            // NoteAccreditoEmesse is true, the container stays visible.
            if (!this.Entity.DictItemVisibility["FattureEmesse"] && !this.Entity.DictItemVisibility["NoteAccreditoEmesse"])
                this.DynamicContainers.HiddenContainers.Add("FattureEmesse");
            if (!this.Entity.DictItemVisibility["RicevuteFiscali"])
                this.DynamicContainers.HiddenContainers.Add("RicevuteFiscali");
            if (!this.Entity.DictItemVisibility["DdtEmessiAFornitore"])
                this.DynamicContainers.HiddenContainers.Add("DDTEmessiFornitore");
            if (!this.Entity.DictItemVisibility["OrdiniFornitore"])
                this.DynamicContainers.HiddenContainers.Add("OrdiniFornitore");
            if (!this.Entity.DictItemVisibility["DdtRicevuti"])
                this.DynamicContainers.HiddenContainers.Add("DDTRicevuti");
            if (!this.Entity.DictItemVisibility["FattureRicevute"] && !this.Entity.DictItemVisibility["NoteAccreditoRicevute"])
                this.DynamicContainers.HiddenContainers.Add("FattureRicevute");
            if (!this.Entity.DictItemVisibility["DdtRicevutiDaCliente"])
                this.DynamicContainers.HiddenContainers.Add("DDTRicevutiCliente");
            if (!this.Entity.DictItemVisibility["OrdineLavorazione"])
                this.DynamicContainers.HiddenContainers.Add("OrdiniLavorazione");
            if (!this.Entity.DictItemVisibility["MovimentiMagazzino"])
                this.DynamicContainers.HiddenContainers.Add("Magazzino");
            if (!this.Entity.DictItemVisibility["OrdineProduzione"])
                this.DynamicContainers.HiddenContainers.Add("Produzione");
            if (!this.Entity.DictItemVisibility["AvanzamentoFasi"])
                this.DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
            if (!this.Entity.DictItemVisibility["PreventiviPerCommessa"])
                this.DynamicContainers.HiddenContainers.Add("Preventivi");
            if (!this.Entity.DictItemVisibility["TimeSheet"])
                this.DynamicContainers.HiddenContainers.Add("TimeSheet");
            if (!this.Entity.DictItemVisibility["MovCommesse"])
                this.DynamicContainers.HiddenContainers.Add("Extracontabili");
            // PNDefinitive stays visible if either PrimeNoteContabili or PrimeNoteDocumenti is
            // visible.
            if (!this.Entity.DictItemVisibility["PrimeNoteContabili"] && !this.Entity.DictItemVisibility["PrimeNoteDocumenti"])
                this.DynamicContainers.HiddenContainers.Add("PNDefinitive");
            // This block runs only when OnDataLoaded has not already hidden the Provvisorie
            // containers. Each of the three containers is hidden only when both of its flags are
            // false.
            if (this.Entity.VisualizzaProvvisorie) {
                if (!this.Entity.DictItemVisibility[DCNAME_FEPROVVISORIE] && !this.Entity.DictItemVisibility["NoteAccreditoEmesseProvvisorie"])
                    this.DynamicContainers.HiddenContainers.Add(DCNAME_FEPROVVISORIE);
                if (!this.Entity.DictItemVisibility[DCNAME_FRPROVVISORIE] && !this.Entity.DictItemVisibility["NoteAccreditoRicevuteProvvisor"])
                    this.DynamicContainers.HiddenContainers.Add(DCNAME_FRPROVVISORIE);
                if (!this.Entity.DictItemVisibility["PrimeNoteContabiliProvv"] && !this.Entity.DictItemVisibility["PrimeNoteDocumentiProvv"])
                    this.DynamicContainers.HiddenContainers.Add(DCNAME_PNPROVVISORIE);
            }
        }

        #region UI
        /// <summary>
        /// With a causale whose riparto is Costo, the browser shows commesse whose TipoRiparto is
        /// Costi or Entrambi; with Ricavo, Ricavi or Entrambi. ForceWherePattern joins the two
        /// named parameters with OR instead of the default combination. With riparto Nessuno no
        /// filter is added, so every commessa is listed.
        /// </summary>
        private void Commessa_BrowserFilter(BrowserFilterArg arg) {
            if (this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno) {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }
        /// <summary>
        /// Limits the browser to sottocommesse of the chosen Commessa. With a blank Commessa the
        /// list is unfiltered.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            if (!String.IsNullOrWhiteSpace(this.Entity.Commessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, this.Entity.Commessa));
            }
        }
        #endregion

        #region SlaveList AvanzamentoFasi
        /// <summary>
        /// If the row is not a RigaAvanzamentoFasi, the cast gives null. The result is then no
        /// cancel message and an empty entity. A non-null message cancels the opening and skips the
        /// server fetch.
        /// </summary>
        private void AvanzamentoFasiSlave_OnDetailGetEntity(OpenDetailArg arg) {
            RigaAvanzamentoFasi rigaAvanzamento = arg.CurrentItem as RigaAvanzamentoFasi;
            arg.CancelMessage = this.GetMessaggioAbilitazioneDettagli(rigaAvanzamento);
            if (arg.CancelMessage == null)
                arg.InputEntity = VisualizzaAvanzamentoFasi(rigaAvanzamento);
        }

        /// <summary>
        /// Only a real row with QuantitaLavorata equal to 0 blocks the detail with a warning. A
        /// null row or any other quantity returns null, which allows the opening.
        /// </summary>
        protected MessageItem GetMessaggioAbilitazioneDettagli(RigaAvanzamentoFasi rigaAvanzamento) {
            return rigaAvanzamento != null && rigaAvanzamento.QuantitaLavorata == 0
                    ? new MessageItem("La fase non è stata lavorata.", MessageType.Warning)
                    : null;
        }

        /// <summary>
        /// A null row returns a new empty entity without calling the server. Otherwise the entity
        /// is fetched by the row's IdDocumento and IdRiga.
        /// </summary>
        private ControlloAvanzamentoFasiEntity VisualizzaAvanzamentoFasi(RigaAvanzamentoFasi rigaAvanzamento) {
            var entity = new ControlloAvanzamentoFasiEntity();
            if (rigaAvanzamento != null) {
                var paramEntity = new ControlloAvanzamentoFasiParamEntity();
                paramEntity.IdDocumento = rigaAvanzamento.IdDocumento;
                paramEntity.IdRiga = rigaAvanzamento.IdRiga;
                entity = this.mServerCommand.GetEntity<ControlloAvanzamentoFasiEntity>("ControlloAvanzamentoFasi", paramEntity);
            }
            return entity;
        }
        #endregion

        #region DataChanged
        /// <summary>
        /// A blank Causale changes nothing, and TipoRipartoCausaleAnalitica keeps its previous
        /// value. An invalid causale also keeps that value, but the compatibility check below still
        /// runs with it.
        /// </summary>
        private void OnDataChanged_Causale() {
            if (!String.IsNullOrWhiteSpace(this.Entity.Causale)) {
                CausaleMovimentoAnalitico causaleMovimentoAnalitico = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.mServerCommand.AlbeTor, this.Entity.Causale);
                if (causaleMovimentoAnalitico.IsValid) {
                    this.Entity.TipoRipartoCausaleAnalitica = causaleMovimentoAnalitico.TipoRipartizione;
                }
                // Commessa and Sottocommessa are cleared unless the commessa is Entrambi, or it is
                // Costi with a Costo causale, or Ricavi with a Ricavo causale. For example, a
                // Costi commessa with a Ricavo causale is cleared. Unlike OnDataChanged_Commessa
                // there is no Nessuno guard here, so a Costi commessa with causale riparto Nessuno
                // is also cleared.
                if (this.Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi) {
                    if (this.Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Costi || this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo) {
                        if (this.Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Ricavi || this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo) {
                            this.Entity.Commessa = String.Empty;
                            this.Entity.Sottocommessa = String.Empty;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For a valid commessa, the Sottocommessa is replaced by the commessa's default, or
        /// emptied if there is none. TipoRipartoCommessa is stored so that later Causale changes
        /// can check against it. An invalid code leaves every field as it was. A blank code empties
        /// only Sottocommessa.
        /// </summary>
        private void OnDataChanged_Commessa() {
            if (!String.IsNullOrWhiteSpace(this.Entity.Commessa)) {
                Pellarex.Analitica.Commessa commessa = AlbeTorAnalitica.GetCommessa(this.mServerCommand.AlbeTor, this.Entity.Commessa);
                if (commessa.IsValid) {
                    if (!String.IsNullOrWhiteSpace(commessa.SottoCommessaDefault)) {
                        this.Entity.Sottocommessa = commessa.SottoCommessaDefault;
                    } else {
                        this.Entity.Sottocommessa = String.Empty;
                    }
                    this.Entity.TipoRipartoCommessa = commessa.TipoRiparto;
                    // Same compatibility rule as in OnDataChanged_Causale, but skipped when the
                    // causale has no riparto. So with riparto Nessuno any commessa is kept,
                    // consistent with the unfiltered browser.
                    if (this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno) {
                        if (this.Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi) {
                            if (this.Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Costi || this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo) {
                                if (this.Entity.TipoRipartoCommessa != TipoRipartoCdcCom.Ricavi || this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo) {
                                    this.Entity.Commessa = String.Empty;
                                    this.Entity.Sottocommessa = String.Empty;
                                }
                            }
                        }
                    }
                    // This sits after the clearing block, so it still runs when the commessa was
                    // just emptied above. It overwrites any existing LineaBusiness, unlike
                    // OnDataChanged_Anagrafica, which fills only a blank one.
                    if (this.Entity.GestioneLineaBusiness) {
                        this.Entity.LineaBusiness = commessa.UnitaBusinessDaCliente;
                    }
                }
            } else {
                this.Entity.Sottocommessa = string.Empty;
            }
        }
        /// <summary>
        /// Acts only for a nonzero Cliente anagrafica and only fills an empty LineaBusiness. A
        /// value already set, for example from the commessa, is kept. Fornitore anagrafiche never
        /// set LineaBusiness.
        /// </summary>
        private void OnDataChanged_Anagrafica() {
            if (this.Entity.Anagrafica != 0 && this.Entity.TipoControparte == Pellarex.Enum.TipoControparte.Cliente) {
                if (this.Entity.GestioneLineaBusiness && String.IsNullOrWhiteSpace(this.Entity.LineaBusiness)) {
                    var cliente = AlbeTorCommon.GetAnagraficaCliente(this.mServerCommand.AlbeTor, this.Entity.Anagrafica);
                    this.Entity.LineaBusiness = cliente.CodUnitaBusiness;
                }
            }
        }
        /// <summary>
        /// Every change resets Anagrafica to 0 and locks the field before the switch. Only Cliente
        /// and Fornitore unlock it, each with its own view. Any other value falls back to the
        /// generic Anagrafiche view and stays read-only.
        /// </summary>
        private void OnDataChanged_TipoControparte() {
            this.Anagrafica.IsReadOnly = true;
            this.Entity.Anagrafica = 0;
            switch (this.Entity.TipoControparte) {
                case Pellarex.Enum.TipoControparte.Cliente:
                    this.Anagrafica.ViewName = "AnagraficaClienti";
                    this.Anagrafica.IsReadOnly = false;
                    break;
                case Pellarex.Enum.TipoControparte.Fornitore:
                    this.Anagrafica.ViewName = "AnagraficaFornitori";
                    this.Anagrafica.IsReadOnly = false;
                    break;
                default:
                    this.Anagrafica.ViewName = "Anagrafiche";
                    break;
            }
        }
        #endregion

        #region Action
        /// <summary>
        /// Sends the current entity to the server's Refresh action. The grids then depend on what
        /// the server returns through the base class.
        /// </summary>
        private void OnAction_Refresh() {
            this.mServerCommand.ExecuteAction("Refresh", this.Entity);
        }

        #region Slave TESTECONTABILITA
        /// <summary>
        /// The card item is chosen from both TipoDocumento and TipoRegIva of the row. With no
        /// selected row, or a row of another type, nothing opens.
        /// </summary>
        private void OnAction_CMVisualizzaPrimaNota() {
            var teste = this.TesteContabilita.CurrentItem as TestaContabilitaCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.GetItemName(teste.TipoDocumento, teste.TipoRegIva), teste.IdPrimaNota);
            }
        }
        /// <summary>
        /// Opens the linked analytic movements of the selected accounting row, keyed by its
        /// IdMovCommessa.
        /// </summary>
        private void OnAction_CMVisualizzaANAComDaCog() {
            var teste = this.TesteContabilita.CurrentItem as TestaContabilitaCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.MovimentiAnaliticiComCollegati, teste.IdMovCommessa);
            }
        }
        #endregion

        #region Slave TESTEDOCUMENTI
        /// <summary>
        /// The card item depends only on the row's TipoDocumento and is opened by IdDoc.
        /// </summary>
        private void OnAction_VisualizzaDocumento() {
            var teste = this.TesteDocumenti.CurrentItem as TestaDocumentoCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.GetItemName(teste.TipoDocumento), teste.IdDoc);
            }
        }
        /// <summary>
        /// OnAllowAction already blocks this action when the movement type is NonMovimentabile, so
        /// it is reached only for movable entities.
        /// </summary>
        private void OnAction_VisualizzaANAComDaDoc() {
            var teste = this.TesteDocumenti.CurrentItem as TestaDocumentoCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.MovimentiAnaliticiComCollegati, teste.IdMovCommessa);
            }
        }
        #endregion

        #region Slave TESTEMAGAZZINO
        private void OnAction_CMVisualizzaMovimento() {
            var teste = this.TesteMagazzino.CurrentItem as TestaMagazzinoCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.MovimentoDiMagazzino, teste.IdMovMag);
            }
        }
        /// <summary>
        /// MOV and PFI rows open the single MovimentoCommessa card. Any other document type opens
        /// the list of linked analytic movements, with the same IdMovCommessa in both cases.
        /// </summary>
        private void OnAction_VisualizzaANAComDaMAG() {
            var teste = this.TesteMagazzino.CurrentItem as TestaMagazzinoCruscottoOperativoCommessa;
            if (teste != null) {
                if (teste.TipoDocumento == TipologiaDocumento.MOV || teste.TipoDocumento == TipologiaDocumento.PFI) {
                    this.ClientCommand.ShowCard(ItemName.MovimentoCommessa, teste.IdMovCommessa);
                } else {
                    this.ClientCommand.ShowCard(ItemName.MovimentiAnaliticiComCollegati, teste.IdMovCommessa);
                }
            }
        }
        #endregion

        #region Slave TESTEPRODUZIONE
        /// <summary>
        /// Opens the production order card by the row's IdDoc.
        /// </summary>
        private void OnAction_CMVisualizzaOrdine() {
            var teste = this.TesteProduzione.CurrentItem as TestaProduzioneCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.OrdineProduzione, teste.IdDoc);
            }
        }
        #endregion

        #region Slave TESTEAVANZAMENTOFASI
        /// <summary>
        /// Opens the AvanzamentoFeedBack card for the selected phase-progress head, by IdDoc.
        /// </summary>
        private void OnAction_CMVisualizzaAvanzamentoFase() {
            var teste = this.TesteAvanzamentoFasi.CurrentItem as TestaAvanzamentoFaseCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.AvanzamentoFeedBack, teste.IdDoc);
            }
        }
        #endregion

        #region TESTEPREVENTIVI
        /// <summary>
        /// Opens the Preventivo card by the row's IdPreventivo.
        /// </summary>
        private void OnAction_CMVisualizzaPreventivo() {
            var teste = this.TestePreventivi.CurrentItem as TestaPreventivoCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.Preventivo, teste.IdPreventivo);
            }
        }
        /// <summary>
        /// Same linked-movements card as the other grids, keyed by the row's IdMovCommessa.
        /// </summary>
        private void OnAction_VisualizzaANAComDaPrev() {
            var teste = this.TestePreventivi.CurrentItem as TestaPreventivoCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.MovimentiAnaliticiComCollegati, teste.IdMovCommessa);
            }
        }
        #endregion

        #region TESTEEXTRACONTABILI
        /// <summary>
        /// These rows open the single MovimentoCommessa card directly rather than the linked list.
        /// </summary>
        private void OnAction_VisualizzaANAComExtra() {
            var teste = this.TesteExtracontabili.CurrentItem as TestaExtracontabileCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.MovimentoCommessa, teste.IdMovCommessa);
            }
        }
        #endregion

        #region TESTETIMESHEET
        /// <summary>
        /// Opens the TimeSheet card by the row's IdTimesheet.
        /// </summary>
        private void OnAction_CMVisualizzaTimeSheet() {
            var teste = this.TesteTimeSheet.CurrentItem as TestaTimeSheetCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.TimeSheet, teste.IdTimesheet);
            }
        }
        /// <summary>
        /// Opens the linked analytic movements of the selected time-sheet row by IdMovCommessa.
        /// </summary>
        private void OnAction_VisualizzaANAComDaTimeSheet() {
            var teste = this.TesteTimeSheet.CurrentItem as TestaTimeSheetCruscottoOperativoCommessa;
            if (teste != null) {
                this.ClientCommand.ShowCard(ItemName.MovimentiAnaliticiComCollegati, teste.IdMovCommessa);
            }
        }
        #endregion
        #endregion
    }
}
