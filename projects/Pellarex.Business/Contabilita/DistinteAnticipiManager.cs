/*
 * Runs the editing card for an advance slip made of header fields (numbering class, number, date,
 * company bank, property) and a grid of rows taken from documents. OnInit creates the server
 * command and wires the control descriptors. OnDataChanged then reacts to header edits by
 * recomputing the number, the bank data and the fiscal year. OnAction handles importing documents
 * through a modal, opening linked records and undoing the presentation, while OnAllowAction gates
 * those actions on the slip's state. Before Save, OnBeforeAction checks the bank's portfolio
 * account, shows a confirmation modal, copies its answers onto the entity and can export the slip
 * report. All handlers share Entity and mServerCommand, so OnInit must run before any lookup.
 */
using System;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;


namespace Pellarex.Contabilita
{
    /// <summary>
    /// UI manager for one slip card; every handler reads and writes the same Entity, and none of
    /// them checks it for null.
    /// </summary>
    public class DistinteAnticipiManager : UIManagerBase
    {
        #region fields
        /// <summary>
        /// Server-side command used for GetEntity calls and AlbeTor lookups; it stays null until
        /// OnInit assigns it, so lookups made earlier would fail.
        /// </summary>
        protected CardCommand mServerCommand;
        #endregion

        #region ctor
        public DistinteAnticipiManager()
            : base()
        {

        }
        #endregion

        #region properties
        /// <summary>
        /// Casts the base mEntity to the slip type; if the base holds another type this yields
        /// null, and every member below dereferences it directly.
        /// </summary>
        public DistinteAnticipiEntity Entity
        {
            get
            {
                return this.mEntity as DistinteAnticipiEntity;
            }
        }

        /// <summary>
        /// The descriptor properties below have protected setters and are dereferenced in OnInit,
        /// so they must be assigned before OnInit runs.
        /// </summary>
        public CodeControlDescriptor ClasseNumerazione
        {
            get;
            protected set;
        }

        public TextControlDescriptor Numero
        {
            get;
            protected set;
        }

        public GridControlDescriptor RigheDistinta
        {
            get;
            protected set;
        }

        public CodeControlDescriptor BancaDitta
        {
            get;
            protected set;
        }

        public CodeControlDescriptor DataDistinta
        {
            get;
            protected set;
        }

        public CodeControlDescriptor ProprietaPrimeNoteCont
        {
            get;
            protected set;
        }
        #endregion

        #region events
        /// <summary>
        /// Wires lookup views, browser filters and grid callbacks; the filters are delegates, so
        /// they read the Entity as it is when the browser opens, not as it was at init.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // The class browser is filtered by the fiscal year of the slip date (see
            // ClasseNumerazione_BrowserFilter).
            this.ClasseNumerazione.BrowserFilter = ClasseNumerazione_BrowserFilter;
            this.ClasseNumerazione.ViewName = "NumerazioneDistinteAnticipi";
            
            this.BancaDitta.ViewName = "BancheDitta";
            this.BancaDitta.BrowserFilter = BancaDitta_BrowserFilter;

            this.RigheDistinta.AfterDelete = RigheDistinta_AfterDelete;
            this.RigheDistinta.BeforeDataEdit = RigheDistinta_BeforeDataEdit;
            // New grid rows cannot be typed in; rows enter only through ImportaDocumenti and
            // InserisciNuovaRigaDistinta.
            this.RigheDistinta.AllowAddNew = false;

            this.ProprietaPrimeNoteCont.ViewName = "ProprietaPrimeNoteCont";
            this.ProprietaPrimeNoteCont.BrowserFilter = ProprietaPrimeNoteCont_BrowserFilter;
        }

        private void ProprietaPrimeNoteCont_BrowserFilter(BrowserFilterArg arg)
        {
            // Only properties whose DivisaSuRighe column equals 0 are offered.
            arg.Filters.Add(new DataParameter("DivisaSuRighe", "DivisaSuRighe", null, DataType.Boolean, Operator.Equal, (int)0));
        }

        /// <summary>
        /// For Save it validates the bank, then gathers the posting options through a modal before
        /// the base save logic runs; any other action goes straight to the base.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();

            if (action == ActionCommand.Save)
            {
                // A bank without a portfolio account code stops the save here: the error list is
                // returned and base.OnBeforeAction is never reached.
                if (string.IsNullOrEmpty(Entity.BancheDittaEDI.CodiceContoPortafoglio))
                {
                    result.Add(new MessageItem("Per la Banca selezionata non è stato impostato il Conto Portafoglio. Abbandonare la Distinta ed impostarlo sulla Banca prima di registrare la nuova Distinta.", -1, MessageType.Error));
                    return result;
                }

                // The parameter object copies the slip's state, fiscal year, bank options and
                // linked prima nota so the confirmation form can show defaults for the posting.
                OperazioniConfermaDistintaParamEntity Param = new OperazioniConfermaDistintaParamEntity();
                
                Param.StatoDistinta = Entity.StatoDistinta;
                Param.CodiceEsercizio = Entity.EsercizioDistintaEDI.CodiceEsercizio;
                Param.UsaContoTransitorio = Entity.BancheDittaEDI.UsaContoTransitorio;
                Param.ProprietaPN = Entity.Proprieta;
                // Null or whitespace causal and sectional codes are sent as empty strings, so the
                // form always receives a non-null value.
                Param.CausaleContabile = string.IsNullOrWhiteSpace(Entity.CausaleContabile) ? string.Empty : Entity.CausaleContabile;
                Param.SezionaleContabile = string.IsNullOrWhiteSpace(Entity.SezionaleContabile) ? string.Empty : Entity.SezionaleContabile;
                Param.IdPrimaNotaCollegata = Entity.IdPrimaNota;
                Param.NumeroDistinta = Entity.NumeroDistinta;
                Param.DataDistinta = Entity.DataDistinta;
                Param.PresentazioneTransitoria = Entity.PresentazioneTransitoria;
                Param.TipoEstinzione = Entity.BancheDittaEDI.TipoEstinzione;
                Param.BancaDitta = Entity.BancaDitta;

                // A null result means the user closed the modal without confirming.
                ConfermaDistintaAnticipiEntity dati = this.ClientCommand.ShowModal<ConfermaDistintaAnticipiEntity>(FormNames.ConfermaDistintaAnticipi, null, null, serverParam: Param);

                if (dati == null)
                {
                    // On cancel a plain message is returned without calling the base, which ends
                    // the save.
                    return new MessageList() { new MessageItem("Salvataggio Annullato", -1) };
                }

                // A new object is created on every confirmed save, so values from an earlier save
                // attempt are not carried over.
                Entity.AltriDatiPrimaNotaCollegata = new AltriDatiPrimaNotaCollegata();

                Entity.NumeraDocumento = dati.NumeraDocumento;
                Entity.ResultModalePresentazioneTransitoria = dati.RegistraDocumentoTransitorio;
                Entity.ResultModalePresentazioneDefinitiva = dati.RegistraDocumentoDefinitivo;
                Entity.StampaDocumento = dati.StampaDocumento;
                Entity.SezionaleRegistrazioni = dati.SezionaleRegistrazioni;
                Entity.CausaleRegistrazioni = dati.Causale;
                Entity.AltriDatiPrimaNotaCollegata.Proprieta = dati.CodProprietaRegistrazioni;
                Entity.AltriDatiPrimaNotaCollegata.DataCompetenza = dati.DataCompetenzaContabile;
                Entity.AltriDatiPrimaNotaCollegata.DataRegistrazione = dati.DataRegistrazione;
                Entity.AltriDatiPrimaNotaCollegata.DataDocumento = dati.DataDocumento;
                Entity.AltriDatiPrimaNotaCollegata.Commento = dati.Commento;
                // Estinction-date update, bank availability and ceiling figures come from the
                // modal and are stored on the entity for the save that follows.
                Entity.AggiornaDataEstinzione = dati.AggiornaDataEstinzione;
                Entity.DisponibileBanca = dati.DisponibileBanca;
                Entity.DisponibileLineaCredito = dati.DisponibileLineaCredito;

                Entity.CastellettoBanca = dati.CastellettoBanca;
                Entity.CastellettoLineaCredito = dati.CastellettoLineaCredito;

                // The printout is exported before base.OnBeforeAction runs; from and to numbers
                // are both set to this slip's number, so the report covers only this slip.
                if (Entity.StampaDocumento)
                {
                    DistinteAnticipiReportEntity r = mServerCommand.GetEntity<DistinteAnticipiReportEntity>(ReportsNames.RptDistinteAnticipi);

                    r.NumeroDistintaDa = Entity.NumeroDistinta;
                    r.NumeroDistintaA = Entity.NumeroDistinta;
                    this.ClientCommand.ShowReport(ReportsNames.RptDistinteAnticipi, r, null, null, PrintAction.Export);
                }
            }
            // Reached by non-Save actions and by a confirmed Save.
            return base.OnBeforeAction(action);
        }
        /// <summary>
        /// After the base completes the action, it sets which header fields stay editable.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            if (action == ActionCommand.Insert)
            {
                BancaDitta.IsReadOnly = false;
                // On insert, class and number are mutually exclusive. With automatic numbering the
                // class is editable and the number is locked; without it the class is locked and
                // the number can be typed.
                ClasseNumerazione.IsReadOnly = !Entity.NumerazioneAutomatica;
                Numero.IsReadOnly = Entity.NumerazioneAutomatica;
            }
            else if (action == ActionCommand.Modify)
            {
                // When modifying an existing slip, the bank, class and number are all frozen.
                BancaDitta.IsReadOnly = true;
                ClasseNumerazione.IsReadOnly = true;
                Numero.IsReadOnly = true;
            }
        }
        /// <summary>
        /// Dispatches the slip-specific actions; the current grid row is read first because the two
        /// context-menu cases act on it.
        /// </summary>
        protected override void OnAction(string action)
        {
            RigaDistintaAnticipi Riga = (this.RigheDistinta.CurrentItem as RigaDistintaAnticipi);

            base.OnAction(action);
            switch (action)
            {
                case DistinteAnticipiActionTypes.ImportaDocumenti:
                    this.ImportaDocumenti();
                    // Once at least one row exists the bank is locked. For example, 0 imported
                    // rows keeps it editable, while 3 rows locks it.
                    this.BancaDitta.IsReadOnly = this.Entity.RigheDistintaAnticipi.Count != 0;
                    break;
                case DistinteAnticipiActionTypes.ApriPrimaNota:
                    // Opens the definitive prima nota card linked to the slip; OnAllowAction
                    // enables this only when IdPrimaNota is non-zero.
                    this.ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Vendite), Entity.IdPrimaNota);
                    break;
                case DistinteAnticipiActionTypes.ApriRptListaAnticipi:
                    // Setting both date bounds and both number bounds to this slip's values
                    // restricts the list report to this single slip.
                    ListaDistinteAnticipiEntity Param = mServerCommand.GetEntity<ListaDistinteAnticipiEntity>(ReportsNames.RptListaDistinteAnticipi);
                    {
                        Param.DataDistintaDa = this.Entity.DataDistinta;
                        Param.DataDistintaA = this.Entity.DataDistinta;
                        Param.NumeroDistintaDa = this.Entity.NumeroDistinta;
                        Param.NumeroDistintaA = this.Entity.NumeroDistinta;
                        Param.TipoPresentazione = this.Entity.TipoPresentazione;
                    }

                    this.ClientCommand.ShowReport(ReportsNames.RptListaDistinteAnticipi, Param);
                    break;
                case DistinteAnticipiActionTypes.AnnullaPresentazione:
                    this.AnnullaPresentazione();
                    break;
                case DistinteAnticipiActionTypes.Portafoglio:
                    this.ClientCommand.ShowModal(FormNames.PortafoglioBancheAnticipi);
                    break;
                case ActionCommand.CMApriPrimaNota:
                    // Context-menu commands do nothing when no grid row is selected.
                    if (Riga != null)
                    {
                        ApriPrimaNota(Riga);
                    }
                    break;
                case ActionCommand.CMApriDocumento:
                    if (Riga != null)
                    {
                        ApriDocumento(Riga);
                    }
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// Picks the card form from the row's document type. Issued invoices, issued credit notes
        /// and fiscal receipts each map to their own form, and the card opens on IdDocumento.
        /// </summary>
        private void ApriDocumento(RigaDistintaAnticipi riga)
        {
            string nomeWindowDocumento = string.Empty;

            switch (riga.TipoDocumento)
            {
                case TipologiaDocumento.StampaFatturaEmessa:
                    nomeWindowDocumento = FormNames.FattureEmesse;
                    break;
                case TipologiaDocumento.StampaNotaAccreditoEmessa:
                    nomeWindowDocumento = FormNames.NoteAccreditoEmesse;
                    break;
                case TipologiaDocumento.StampaRicevutaFiscale:
                    nomeWindowDocumento = FormNames.RicevuteFiscali;
                    break;
                default:
                    break;
            }

            this.ClientCommand.ShowCard(nomeWindowDocumento, riga.IdDocumento);
        }

        /// <summary>
        /// Rows from the sales VAT register open the accounting prima nota form; any other register
        /// opens the documents prima nota form.
        /// </summary>
        private void ApriPrimaNota(RigaDistintaAnticipi riga)
        {
            if(riga.TipoRegistroIVA == TipoRegistro.Vendite)
            {
                this.ClientCommand.ShowCard(FormNames.PrimeNoteContabili, riga.IdPrimaNota);
            }
            else
            {
                this.ClientCommand.ShowCard(FormNames.PrimeNoteDocumenti, riga.IdPrimaNota);
            }
        }

        /// <summary>
        /// Enables or disables actions from the slip state; anything not listed defers to the base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case DistinteAnticipiActionTypes.ImportaDocumenti:
                    // Import needs a card in editing mode (EntityState not None), an open slip and
                    // a chosen bank (non-zero code).
                    return this.Entity.EntityState != CardEntityState.None && Entity.StatoDistinta == StatoDistinteAnticipi.Aperta && Entity.BancaDitta != 0;
                case DistinteAnticipiActionTypes.ApriPrimaNota:
                    return Entity.IdPrimaNota != 0;
                case DistinteAnticipiActionTypes.ApriRptListaAnticipi:
                    return Entity.IdDistinta != 0;
                case ActionCommand.Modify:
                    // Closed and unpaid slips cannot be modified; every other state can.
                    return (Entity.StatoDistinta != StatoDistinteAnticipi.Chiusa && Entity.StatoDistinta != StatoDistinteAnticipi.Insoluta);
                case ActionCommand.Duplicate:
                    // Duplicating a slip is never allowed.
                    return false;
                case DistinteAnticipiActionTypes.AnnullaPresentazione:
                    // Undoing the presentation is allowed only while the card is not being edited
                    // and the slip is Emessa or Transitoria.
                    return (this.Entity.EntityState == CardEntityState.None && (Entity.StatoDistinta == StatoDistinteAnticipi.Emessa || Entity.StatoDistinta == StatoDistinteAnticipi.Transitoria));
                case ActionCommand.CMApriDocumento:
                    RigaDistintaAnticipi Riga = (RigheDistinta.CurrentItem as RigaDistintaAnticipi);

                    // With no current row this returns true; with a row it requires a linked
                    // document id.
                    return Riga == null || Riga.IdDocumento != 0;
                default:
                    return base.OnAllowAction(action);
            }
        }
        /// <summary>
        /// Keeps derived header data in step after a header property changes; the base handler runs
        /// first.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Classe":
                    if (!string.IsNullOrEmpty(Entity.Classe))
                    {
                        // The number is fetched for the slip date and the chosen class; an invalid
                        // numbering leaves the number empty, and clearing the class also clears
                        // it.
                        NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(this.mServerCommand.AlbeTor, TipologiaDocumento.Citcoli, Entity.DataDistinta, TipoFamigliaDocumento.Anticipi,
                            TipoRegistro.Vendite, Entity.Classe);
                        if(numerazione.IsValid)
                        {
                            Entity.NumeroDistinta = numerazione.NumeroCompleto;
                        }
                        else
                        {
                            Entity.NumeroDistinta = string.Empty;
                        }
                    }
                    else
                    {
                        this.Entity.NumeroDistinta = string.Empty;
                    }
                    break;
                case "BancaDitta":
                    // Reloads the full bank record for the new code, then takes the presentation
                    // type from it.
                    Entity.SetBancaDitta(AlbeTorCommon.GetBancheDitta(this.mServerCommand.AlbeTor, Entity.BancaDitta));
                    Entity.TipoPresentazione = Entity.BancheDittaEDI.TipoPresentazione;
                    break;
                case "DataDistinta":
                    if (!DBHelper.IsNullDate(Entity.DataDistinta))
                    {
                        if (Entity.NumerazioneAutomatica)
                        {
                            // Holds the previous fiscal year code, or 0 when no valid year was
                            // loaded, so a change of year can be detected after the reload.
                            short codEsercizioDistinta = 0;

                            if (Entity.EsercizioDistintaEDI != null && Entity.EsercizioDistintaEDI.IsValid)
                            {
                                codEsercizioDistinta = Entity.EsercizioDistintaEDI.CodiceEsercizio;
                            }
                            // The year is reloaded when missing, invalid, or when the date falls
                            // before DataInizio or after DataFine. Example: with a year of 1
                            // Jan–31 Dec, moving the date into the next January reloads the year.
                            if (Entity.EsercizioDistintaEDI == null || !Entity.EsercizioDistintaEDI.IsValid || (Entity.DataDistinta.CompareTo(Entity.EsercizioDistintaEDI.DataInizio) < 0 || Entity.DataDistinta.CompareTo(Entity.EsercizioDistintaEDI.DataFine) > 0))
                            {
                                Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataDistinta));
                            }
                            // Renumbering happens only when the year code actually changed; a date
                            // moved within the same year keeps the current number.
                            if (Entity.EsercizioDistintaEDI.CodiceEsercizio != codEsercizioDistinta)
                            {
                                NumerazioneDocumento NumDoc = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, TipologiaDocumento.Citcoli, Entity.DataDistinta,
                                    TipoFamigliaDocumento.Anticipi, TipoRegistro.Vendite,
                                    string.IsNullOrWhiteSpace(Entity.Classe) ? 0.ToString() : Entity.Classe);

                                if (!NumDoc.IsValid)
                                {
                                    MessageList ml = new MessageList();
                                    ml.Add(new MessageItem("Non è presente la numerazione per l'esercizio della data distinta", -1, MessageType.Info));
                                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), ml);
                                }

                                // The number is assigned even when the numbering is invalid; the
                                // user has only been warned with an info message.
                                Entity.NumeroDistinta = NumDoc.NumeroCompleto;
                            }
                        }
                        // When the bank settles on the presentation date and rows exist, the user
                        // is asked whether to recompute each row's estinction date.
                        if (Entity.BancheDittaEDI.TipoEstinzione == TipoEstinzioneAnticipi.DataPresentazione && Entity.RigheDistintaAnticipi != null && Entity.RigheDistintaAnticipi.Count() != 0)
                        {
                            if (this.ClientCommand.ShowUserMessage(new TextItem("Si vuole procedere con l'aggiornamento delle date estinzione?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                            {
                                foreach (RigaDistintaAnticipi riga in this.Entity.RigheDistintaAnticipi)
                                {
                                    // Estinction date equals slip date plus the bank's
                                    // GiorniScadenza. Example: slip date 1 March with 30 days
                                    // gives 31 March for every row.
                                    riga.DataEstinzione = Entity.DataDistinta.AddDays((double)Entity.BancheDittaEDI.GiorniScadenza);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Editing a row's advanced amount recomputes the slip totals.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.Property)
            {
                case "ImportoAnticipato":
                    this.Entity.CalcolaTotaliDistinta();
                    break;
            }
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Rows stay editable only while the slip is Aperta or Emessa; every other state makes
            // the grid read-only.
            this.RigheDistinta.IsReadOnly = this.Entity.StatoDistinta != StatoDistinteAnticipi.Aperta && this.Entity.StatoDistinta != StatoDistinteAnticipi.Emessa;
        }
        #endregion
        #region methods

        #region Event Handlers
        /// <summary>
        /// Restricts numbering classes to the fiscal year of the slip; this needs
        /// EsercizioDistintaEDI to be loaded.
        /// </summary>
        private void ClasseNumerazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.EsercizioDistintaEDI.CodiceEsercizio));
        }
        /// <summary>
        /// Builds the bank browser filter. Each parameter's first argument is the name used in
        /// ForceWherePattern, so the pattern combines them as (base currency, empty or null
        /// currency) AND (advance or factoring relationship).
        /// </summary>
        private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRapportoAnticipi", "TipoRapporto", "STDBancheDitta", DataType.Int, Operator.Equal, TipoRapporto.Anticipo));
            arg.Filters.Add(new DataParameter("TipoRapportoFactoring", "TipoRapporto", "STDBancheDitta", DataType.Int, Operator.Equal, TipoRapporto.Factoring));
            arg.Filters.Add(new DataParameter("DivisaBase", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal, CurrentUserContext.DivisaBase(UserContext.Current)));
            arg.Filters.Add(new DataParameter("DivisaVuota", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal, string.Empty));
            arg.Filters.Add(new DataParameter("CodDivisaNulla", "CodDivisa", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            arg.Filters.ForceWherePattern = "(DivisaBase OR  DivisaVuota OR CodDivisaNulla) AND (TipoRapportoAnticipi OR  TipoRapportoFactoring)";

            // With validity dates enabled, banks must have an end of validity on or after the slip
            // date, or no end date. A null slip date falls back to the application date.
            if(Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern += " AND (FineValidita OR FineValiditaNulla)";
                if(Entity.DataDistinta != DBHelper.NullDateValue)
                {
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual, this.Entity.DataDistinta));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                }
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            }
        }
        /// <summary>
        /// After a row is deleted, totals are recomputed and the bank is unlocked only if no rows
        /// remain.
        /// </summary>
        private void RigheDistinta_AfterDelete(AfterDeleteArg arg)
        {
            this.Entity.CalcolaTotaliDistinta();
            this.BancaDitta.IsReadOnly = this.Entity.RigheDistintaAnticipi.Count != 0;
        }
        /// <summary>
        /// Vetoes edits of a row's advanced amount, setting CancelMessage, when the row has a
        /// negative sign or the slip is a credit assignment; arg.CurrentItem is assumed to be a
        /// slip row.
        /// </summary>
        private void RigheDistinta_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaDistintaAnticipi Riga = (arg.CurrentItem as RigaDistintaAnticipi);

            switch (arg.Property)
            {
                case "ImportoAnticipato":
                    if (Riga.Segno == Segno.Negativo || Entity.TipoPresentazione == TipoPresentazioneAnticipi.CessioneCredito)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare l'importo anticipato", -1);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Opens the undo form with the presentation's prima nota data. Only a non-null result
        /// without messages resets the slip: the state goes back to Aperta, and the prima nota
        /// link, dates, reference and presentation flags are cleared. Otherwise the entity stays
        /// unchanged.
        /// </summary>
        private void AnnullaPresentazione()
        {
            AnnullaDistintaAnticipiEntity Param = mServerCommand.GetEntity<AnnullaDistintaAnticipiEntity>(ItemName.AnnullaDistintaAnticipi);

            Param.Commento = Entity.CommentoPrimaNota;
            Param.DataCompetenzaContabile = Entity.DataCompetenzaPrimaNota;
            Param.DataDocumento = Entity.DataDocumentoPrimaNota;
            Param.DataRegistrazione = Entity.DataRegistrazionePrimaNota;
            Param.IdPNPresentazione = Entity.IdPrimaNota;
            Param.IdDistinta = Entity.IdDistinta;
            Param.IdTipologiaPagamentoBanca = Entity.BancheDittaEDI.IdTipologiaPagamentoAnticipi;
            Param.BancaDitta = Entity.BancaDitta;

            ResultEntity Risultato = this.ClientCommand.ShowModal<ResultEntity>(FormNames.AnnullaDistintaAnticipi, Param);

            if (Risultato != null && !Risultato.HasMessages)
            {
                this.Entity.CommentoPrimaNota = string.Empty;
                this.Entity.DataCompetenzaPrimaNota = DBHelper.NullDateValue;
                this.Entity.DataDocumentoPrimaNota = DBHelper.NullDateValue;
                this.Entity.DataRegistrazionePrimaNota = DBHelper.NullDateValue;
                this.Entity.IdPrimaNota = 0;
                this.Entity.StatoDistinta = StatoDistinteAnticipi.Aperta;
                this.Entity.Riferimento = string.Empty;
                this.Entity.DataPresentazione = DBHelper.NullDateValue;
                this.Entity.PresentazioneTransitoria = false;
                this.Entity.PresentazioneDefinitiva = false;
            }
        }
        /// <summary>
        /// Collects documents to add through a modal. The due-date range is the whole month of the
        /// slip date, or of the application date when the slip date is null. Example: a slip dated
        /// 15 March searches 1–31 March.
        /// </summary>
        private void ImportaDocumenti()
        {
            ImportaDocumentiDaAnticipareParamEntity p = new ImportaDocumentiDaAnticipareParamEntity();

            if (DBHelper.IsNullDate(Entity.DataDistinta))
            {
                p.DallaDataScadenza = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                p.AllaDataScadenza = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            }
            else
            {
                p.DallaDataScadenza = DateUtility.PrimoGiornoMese(Entity.DataDistinta);
                p.AllaDataScadenza = DateUtility.UltimoGiornoMese(Entity.DataDistinta);
            }
            p.TotaleDistinta = Entity.TotaleSaldo;
            // The running selection total starts equal to the current slip balance.
            p.TotaleSelezioneDistinta = p.TotaleDistinta; 
            // Comma-joined prima nota ids of rows not marked deleted, such as "12,15", are sent as
            // the documents already on the slip.
            p.DocumentiEsistenti = string.Join(",", Entity.RigheDistintaAnticipi.Where(r => r.State != EntityState.Deleted).Select(r => r.IdPrimaNota));
            p.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            p.IdDistinta = this.Entity.IdDistinta;
            p.BancaDittaEDI = this.Entity.BancheDittaEDI;
            p.IdBancaPresentazione = Entity.BancaDitta;
            p.TipoPresentazione = Entity.TipoPresentazione;
            p.DataPresentazione =  Entity.DataPresentazione;
            p.DataDistinta =  Entity.DataDistinta;

            DocumentiDaAnticipareResult righe =
                this.ClientCommand.ShowModal<DocumentiDaAnticipareResult>(Pellarex.Common.FormNames.DistinteAnticipiImportaDocumenti, serverParam: p);
            if (righe != null)
            {
                // Selected rows are appended in ascending estinction date order, and totals are
                // recomputed once after all insertions.
                foreach (RigaDocumentiDaAnticipare rigaSelezionata in righe.RigheDocumenti.OrderBy(r => r.DataEstinzione))
                {
                    this.InserisciNuovaRigaDistinta(rigaSelezionata);
                }
                this.Entity.CalcolaTotaliDistinta();
            }
        }
        /// <summary>
        /// Creates a row from the slip's collection, adds it, and only then fills it from the
        /// selected document through SetRigheDistinta.
        /// </summary>
        private void InserisciNuovaRigaDistinta(RigaDocumentiDaAnticipare rigaSelezionata)
        {
            RigaDistintaAnticipi r = Entity.RigheDistintaAnticipi.CreateRow();
            this.Entity.RigheDistintaAnticipi.Add(r);
            this.Entity.SetRigheDistinta(r, rigaSelezionata);
        }
        #endregion
    }
}
