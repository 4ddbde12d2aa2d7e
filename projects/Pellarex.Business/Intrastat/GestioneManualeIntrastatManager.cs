/*
 * Drives a screen for entering Intrastat headers by hand: filter controls (year, month or quarter,
 * counterpart, country, VAT code, list type) select the rows that a server "Refresh" loads into a
 * grid. Each row is edited in a modal popup, and the edited header is held in
 * Entity.TesteIntrastatModificate, keyed by its id, until "Save" sends the whole entity to the
 * server. When the list type is call-off stock, a different set of grid columns is shown, and the
 * country, counterpart, VAT code and presentation controls are locked. Refresh locks the filters,
 * while Cancel and a successful Save clear the loaded data and unlock them again. OnInit must run
 * before any handler, because it creates the server command and wires up the browser and grid
 * callbacks.
 */
#region Using Directives

#region Framework

#endregion


using System;
using System.Collections.Generic;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Interfaces;

using Pellarex.Common;
using Pellarex.Enum;


#endregion


namespace Pellarex.Intrastat
{
    /// <summary>
    /// IntrastatManager
    /// </summary>
    public class GestioneManualeIntrastatManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Every server action and every AlbeTor lookup goes through it, so any
        /// handler that runs before OnInit would dereference null.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        /// <summary>
        /// Set by ImpostaViewNameControparte together with Controparte.ViewName, so that the lookup
        /// in OnDataChanged searches the same registry, suppliers or customers, that the browser
        /// shows.
        /// </summary>
        private TipoAnagraficaOperativa mTipoControparte;
        /// <summary>
        /// Starts at 0 and is decremented before each use, so new headers get -1, -2 and so on.
        /// Each new header is therefore a distinct key in TesteIntrastatModificate, and never 0,
        /// which ApriPopUpIntrastat reads as "row not yet created".
        /// </summary>
        private int mIdIntrastatInserimentoManuale;

        #region costructor

        /// <summary>
        /// costruttore 
        /// </summary>
        public GestioneManualeIntrastatManager()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Entity associato al Manager
        /// </summary>
        public GestioneManualeIntrastatEntity Entity
        {
            // A plain "as" cast: it yields null if mEntity is of another type, and the members
            // below use it without a null check.
            get { return mEntity as GestioneManualeIntrastatEntity; }
        }

        public CodeControlDescriptor Anno { get; protected set; }

        /// <summary>
        /// CodeControlDescriptor Controparte
        /// </summary>
        public CodeControlDescriptor Controparte { get; protected set; }

        /// <summary>
        /// GridControlDescriptor GrigliaIntrastat
        /// </summary>
        public GridControlDescriptor GrigliaIntrastat { get; protected set; }

        public ControlDescriptor Mese { get; protected set; }

        public ControlDescriptor Trimestre { get; protected set; }

        /// <summary>
        /// ComboControlDescriptor Filtri
        /// </summary>
        public ComboControlDescriptor Filtri { get; protected set; }

        /// <summary>
        /// ComboControlDescriptor Presentazione
        /// </summary>
        public ComboControlDescriptor Presentazione { get; protected set; }

        public AutoCompleteControlDescriptor CodiceIva { get; protected set; }

        public CodeControlDescriptor Stato { get; protected set; }

        #endregion

        #region Initializing Manager

        /// <summary>
        /// On Init
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            Anno.ViewName = "ParametriIntrastat";
            Stato.ViewName = "Nazioni";
            CodiceIva.QueryName = "PartitaIva";
            Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // Narrows the counterpart browser to the country currently selected in the filters.
            Controparte.BrowserFilter = Controparte_BrowserFilter;
            GrigliaIntrastat.BeforeDelete = GrigliaIntrastat_BeforeDelete;
            GrigliaIntrastat.BeforeDataEdit = GrigliaIntrastat_BeforeDataEdit;
        }

        /// <summary>
        /// Outside call-off stock, the listed columns are blocked from inline editing; the popup
        /// fills them instead. In a call-off list, only the new-recipient country and VAT code can
        /// be blocked, and only when the row's operation is not ClienteAClienteCEDIE. Every other
        /// column stays editable. The row is read only in that branch.
        /// </summary>
        private void GrigliaIntrastat_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var row = arg.CurrentItem as TestaDatiIntrastatManuali;

            if (Entity.Elenco != TipoElencoIntrastat.CallOffStock)
            {
                switch (arg.Property)
                {
                    case "Stato":
                    case "CodiceIva":
                    case "DataDocumento":
                    case "NumeroDocumento":
                    case "DataDocumentoRiferimento":
                    case "NumeroDocumentoRiferimento":
                    case "CodiceIvaNuovoDestinatario":
                    case "RagioneSociale":
                    case "TipoOperazione":
                    case "Divisa":
                    case "Totale":
                    case "Modificato":
                    case "CodPaeseDestinatario":
                    case "CodiceIvaDestinatario":
                    case "CodPaeseNuovoDestinatario":
                        arg.CancelMessage = new TextItem("Campo non modificabile");
                        break;
                }
            }
            else
            {
                switch (arg.Property)
                {
                    case "CodPaeseNuovoDestinatario":
                    case "CodiceIvaNuovoDestinatario":
                        if (row.TipoOperazione != TipoOperazioneCallOffStock.ClienteAClienteCEDIE)
                        {
                            arg.CancelMessage = new TextItem("Campo non modificabile");
                        }
                        break;
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// The header popup is disabled for call-off stock lists; every other action falls back to
        /// the base rule.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == "PopUppIntrastat")
            {
                if (Entity.Elenco == TipoElencoIntrastat.CallOffStock)
                    return false;
                else
                    return true;
            }

            return base.OnAllowAction(action);
        }

        /// <summary>
        /// The order matters. ImpostaViewNameControparte resets Controparte to 0 before the filters
        /// are unlocked, and the period and column layout are then aligned with the loaded
        /// Periodicita and Elenco.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (Entity.MessageList != null)
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), Entity.MessageList);

            ImpostaViewNameControparte();
            AbilitazioneFiltri(false, false);
            ImpostaPeriodo();
            GestisciColonneGriglia();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "Controparte":
                    {
                        // Looks up the chosen code in the registry picked by mTipoControparte. The
                        // VAT code takes the partita IVA when it is not blank, otherwise the
                        // codice fiscale. For example, a blank PartitaIva with CodiceFiscale "X"
                        // gives CodiceIva "X". An invalid code clears both the VAT code and the
                        // country.
                        AnagraficaOperativa c = AlbeTorCommon.GetAnagraficaOperativa(mServerCommand.AlbeTor, mTipoControparte, Entity.Controparte);

                        if (c.IsValid)
                        {
                            Entity.CodiceIva = (!string.IsNullOrWhiteSpace(c.PartitaIva))
                                ? c.PartitaIva
                                : c.CodiceFiscale;
                            Entity.Stato = c.Nazione;
                        }
                        else
                        {
                            Entity.CodiceIva = string.Empty;
                            Entity.Stato = string.Empty;
                        }
                    }
                    break;

                // The counterpart browser is filtered by country, so changing the country discards
                // the selected counterpart and its VAT code.
                case "Stato":
                    {
                        Entity.Controparte = 0;
                        Entity.CodiceIva = string.Empty;
                    }
                    break;

                // Changing the list type switches the counterpart registry, which also resets
                // Controparte, then reapplies the call-off locks and grid columns.
                case "Elenco":
                    {
                        ImpostaViewNameControparte();
                        ImpostaCallOffStock();
                    }
                    break;

                case "Periodicita":
                    ImpostaPeriodo();
                    break;
            }
        }

        /// <summary>
        /// Locks country, counterpart and VAT code for call-off stock. It also forces Presentazione
        /// to 0, so new call-off headers are created with Rettifica false. In the call-off branch
        /// Filtri keeps whatever lock it already had.
        /// </summary>
        private void ImpostaCallOffStock()
        {
            Stato.IsReadOnly = Entity.Elenco == TipoElencoIntrastat.CallOffStock;
            Controparte.IsReadOnly = Entity.Elenco == TipoElencoIntrastat.CallOffStock;
            CodiceIva.IsReadOnly = Entity.Elenco == TipoElencoIntrastat.CallOffStock;
            if (Entity.Elenco == TipoElencoIntrastat.CallOffStock)
            {
                Entity.Presentazione = 0;
                Presentazione.IsReadOnly = true;
            }
            else
            {
                Filtri.IsReadOnly = false;
                Presentazione.IsReadOnly = false;
            }
            GestisciColonneGriglia();
        }

        /// <summary>
        /// Starts from an empty hidden set and then hides the columns that belong to the other list
        /// type. Call-off stock hides the document, amount and country columns and shows the
        /// recipient and operation columns; the other lists do the reverse. These sets match the
        /// columns handled in GrigliaIntrastat_BeforeDataEdit.
        /// </summary>
        private void GestisciColonneGriglia()
        {
            GrigliaIntrastat.HiddenColumns.Clear();
            if (Entity.Elenco == TipoElencoIntrastat.CallOffStock)
            {
                GrigliaIntrastat.HiddenColumns.Add("Stato");
                GrigliaIntrastat.HiddenColumns.Add("CodiceIva");
                GrigliaIntrastat.HiddenColumns.Add("DataDocumento");
                GrigliaIntrastat.HiddenColumns.Add("NumeroDocumento");
                GrigliaIntrastat.HiddenColumns.Add("NumeroDocumentoRiferimento");
                GrigliaIntrastat.HiddenColumns.Add("DataDocumentoRiferimento");
                GrigliaIntrastat.HiddenColumns.Add("RagioneSociale");
                GrigliaIntrastat.HiddenColumns.Add("Modificato");
                GrigliaIntrastat.HiddenColumns.Add("Divisa");
                GrigliaIntrastat.HiddenColumns.Add("Modificato");
                GrigliaIntrastat.HiddenColumns.Add("Totale");

                GrigliaIntrastat.HiddenColumns.Remove("CodPaeseDestinatario");
                GrigliaIntrastat.HiddenColumns.Remove("CodiceIvaDestinatario");
                GrigliaIntrastat.HiddenColumns.Remove("TipoOperazione");
                GrigliaIntrastat.HiddenColumns.Remove("CodPaeseNuovoDestinatario");
                GrigliaIntrastat.HiddenColumns.Remove("CodiceIvaNuovoDestinatario");
            }
            else
            {
                GrigliaIntrastat.HiddenColumns.Add("CodPaeseDestinatario");
                GrigliaIntrastat.HiddenColumns.Add("CodiceIvaDestinatario");
                GrigliaIntrastat.HiddenColumns.Add("TipoOperazione");
                GrigliaIntrastat.HiddenColumns.Add("CodPaeseNuovoDestinatario");
                GrigliaIntrastat.HiddenColumns.Add("CodiceIvaNuovoDestinatario");

                GrigliaIntrastat.HiddenColumns.Remove("Stato");
                GrigliaIntrastat.HiddenColumns.Remove("CodiceIva");
                GrigliaIntrastat.HiddenColumns.Remove("DataDocumento");
                GrigliaIntrastat.HiddenColumns.Remove("NumeroDocumento");
                GrigliaIntrastat.HiddenColumns.Remove("NumeroDocumentoRiferimento");
                GrigliaIntrastat.HiddenColumns.Remove("DataDocumentoRiferimento");
                GrigliaIntrastat.HiddenColumns.Remove("RagioneSociale");
                GrigliaIntrastat.HiddenColumns.Remove("Modificato");
                GrigliaIntrastat.HiddenColumns.Remove("Divisa");
                GrigliaIntrastat.HiddenColumns.Remove("Modificato");
                GrigliaIntrastat.HiddenColumns.Remove("Totale");
            }
        }

        protected override void OnAction(string action)
        {
            DataParameters par = new DataParameters();

            switch (action)
            {
                // Presentazione is locked for non-call-off lists even if the server reports
                // errors, whereas VisualizzaIntrastat locks the other filters only on success.
                case "Refresh":
                    GrigliaIntrastat.AllowAddNew = true;
                    VisualizzaIntrastat();
                    if (Entity.Elenco != TipoElencoIntrastat.CallOffStock)
                        Presentazione.IsReadOnly = true;
                    GestisciColonneGriglia();
                    break;

                // Throws away the loaded rows and every pending header edit without contacting the
                // server.
                case "Cancel":
                    Entity.TabellaIntrastat = null;
                    Entity.TesteIntrastatModificate.Clear();
                    AbilitazioneFiltri(false, false);
                    break;

                case "Save":
                    SalvaIntrastat();
                    break;

                case "PopUppIntrastat":
                    ApriPopUpIntrastat();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Drops the pending header of a deleted row, so that the deleted row's header is no longer
        /// held in TesteIntrastatModificate when Save runs.
        /// </summary>
        private void GrigliaIntrastat_BeforeDelete(BeforeDeleteArg arg)
        {
            TestaDatiIntrastatManuali riga = arg.CurrentItem as TestaDatiIntrastatManuali;

            if (riga.Modificato)
                Entity.TesteIntrastatModificate.Remove(riga.IdIntra);
        }

        /// <summary>
        /// With no country selected, no filter is added and the browser lists every counterpart.
        /// </summary>
        private void Controparte_BrowserFilter(BrowserFilterArg filters)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Stato))
            {
                filters.Filters.Add(new DataParameter("CodNazione", "CodNazione", "STDAnagrafiche", DataType.String, Operator.Equal, Entity.Stato));
            }
        }

        /// <summary>
        /// "Invii" lists are matched against suppliers and every other list against customers.
        /// Controparte is reset in both branches, so a code picked from one registry is never kept
        /// when the other registry is in use.
        /// </summary>
        private void ImpostaViewNameControparte()
        {
            if (Entity.Elenco == TipoElencoIntrastat.Invii)
            {
                Entity.Controparte = 0;
                Controparte.ViewName = "AnagraficaFornitori";
                mTipoControparte = TipoAnagraficaOperativa.Fornitore;
            }
            else
            {
                Entity.Controparte = 0;
                Controparte.ViewName = "AnagraficaClienti";
                mTipoControparte = TipoAnagraficaOperativa.Cliente;
            }
        }

        /// <summary>
        /// Only the period field that matches the periodicity can be edited. The other one is set
        /// to 0, so a monthly selection never carries a leftover quarter, and the reverse.
        /// </summary>
        private void ImpostaPeriodo()
        {
            if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile)
            {
                Mese.IsReadOnly = false;
                Trimestre.IsReadOnly = true;
                Entity.Trimestre = 0;
            }
            else
            {
                Mese.IsReadOnly = true;
                Trimestre.IsReadOnly = false;
                Entity.Mese = 0;
            }
        }

        /// <summary>
        /// Asks the server to load the rows for the current filters; the filters are locked only
        /// when no errors come back.
        /// </summary>
        private void VisualizzaIntrastat()
        {
            ResultEntity r = mServerCommand.ExecuteAction("Refresh", Entity);

            if (!r.MessageList.HasErrors)
            {
                AbilitazioneFiltri(true, false);
            }
        }

        /// <summary>
        /// The screen resets only when Save returns no errors and either warnings are not blocking
        /// or there are none. For example, with WarningBloccanti true and one warning, the grid and
        /// the pending edits are kept so the user can correct them and save again.
        /// </summary>
        private void SalvaIntrastat()
        {
            ResultEntity r = mServerCommand.ExecuteAction("Save", Entity);

            if (!r.MessageList.HasErrors)
            {
                if (!Entity.WarningBloccanti || !r.MessageList.HasWarnings)
                {
                    Entity.TabellaIntrastat = null;
                    Entity.TesteIntrastatModificate.Clear();
                    AbilitazioneFiltri(false, true);
                }
            }
        }

        /// <summary>
        /// readOnly sets the lock on the filters. For non-call-off lists Presentazione is always
        /// unlocked here, which is why Refresh locks it again afterwards. For call-off stock the
        /// counterpart fields stay locked, and Filtri follows readOnly only when save is true, so
        /// Refresh leaves it unchanged.
        /// </summary>
        private void AbilitazioneFiltri(bool readOnly, bool save)
        {
            if (Entity.Elenco != TipoElencoIntrastat.CallOffStock)
            {
                Filtri.IsReadOnly = readOnly;
                CodiceIva.IsReadOnly = readOnly;
                Controparte.IsReadOnly = readOnly;
                Stato.IsReadOnly = readOnly;
                Presentazione.IsReadOnly = false;
            }
            else
            {
                Presentazione.IsReadOnly = true;
                Stato.IsReadOnly = true;
                Controparte.IsReadOnly = true;
                CodiceIva.IsReadOnly = true;

                if (save)
                    Filtri.IsReadOnly = readOnly;
            }
            Anno.IsReadOnly = readOnly;
            // Only the period field in use follows readOnly; the other keeps the lock set by
            // ImpostaPeriodo.
            if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile)
                Mese.IsReadOnly = readOnly;
            else
                Trimestre.IsReadOnly = readOnly;
        }

        /// <summary>
        /// Builds the popup entity for the current grid row. A row with a non-zero id reuses its
        /// pending header if it was already edited, or otherwise reads the header from the server.
        /// A row with id 0 is new and gets a header built from the current filters. Confirming the
        /// popup stores the header as pending and copies its fields back onto the row.
        /// </summary>
        private void ApriPopUpIntrastat()
        {
            TestaDatiIntrastatManuali riga = GrigliaIntrastat.CurrentItem as TestaDatiIntrastatManuali;
            IntrastatEntity e = null;
            bool nuovo = false;

            ParametriGenerazioneIntrastat param = new ParametriGenerazioneIntrastat();

            param.Anno = Entity.Anno;
            param.Manuale = true;
            // Year and the Manuale flag are passed so the server can prepare the popup entity for
            // manual entry in that year.
            e = mServerCommand.GetEntity<IntrastatEntity>("Intrastat", param);

            if (riga.IdIntra != 0)
            {
                if (riga.Modificato)
                {
                    e.TestaIntrastat = Entity.TesteIntrastatModificate[riga.IdIntra];
                }
                else
                {
                    DatiIntrastat datiIntrastat = AlbeTorIntrastat.GetIntrastat(mServerCommand.AlbeTor, riga.IdIntra);
                    e.TestaIntrastat = datiIntrastat.Testa;
                }
                // MonetaEuro is refreshed from the header's country each time the popup opens, for
                // both pending and stored headers.
                Nazioni naz = AlbeTorCommon.GetNazione(mServerCommand.AlbeTor, e.TestaIntrastat.Stato);
                e.TestaIntrastat.MonetaEuro = naz.MonetaEuro;
            }
            else
            {
                e.TestaIntrastat = new TestaIntrastat();
                nuovo = true;
                Cambio cam = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);
                // Pre-decrement, so the first new header gets -1 and the next gets -2.
                e.TestaIntrastat.IdIntrastat = --mIdIntrastatInserimentoManuale;
                e.TestaIntrastat.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
                e.TestaIntrastat.TipoDocumento = TipologiaDocumento.Fattura;
                e.TestaIntrastat.CodiceIva = Entity.CodiceIva;
                e.TestaIntrastat.Elenco = Entity.Elenco;
                e.TestaIntrastat.Anno = Entity.Anno;
                e.TestaIntrastat.Mese = Entity.Mese;
                e.TestaIntrastat.Trimestre = Entity.Trimestre;
                Nazioni naz = AlbeTorCommon.GetNazione(mServerCommand.AlbeTor, Entity.Stato);
                e.TestaIntrastat.Stato = naz.ISO;
                e.TestaIntrastat.MonetaEuro = naz.MonetaEuro;
                // Any non-zero presentation choice marks the new header as a correction.
                e.TestaIntrastat.Rettifica = Entity.Presentazione != 0 ;
                e.TestaIntrastat.Periodicita = Entity.Periodicita;
            }

            // A null result means the user closed the popup without confirming, and nothing is
            // changed.
            TestaIntrastat testa = ClientCommand.ShowModal<TestaIntrastat>("Intrastat", e, null, null, false);

            if (testa != null)
            {
                // The old pending entry is removed before the new one is added, so an edited row
                // keeps a single entry under its id.
                if (riga.Modificato)
                {
                    Entity.TesteIntrastatModificate.Remove(riga.IdIntra);
                    Entity.TesteIntrastatModificate.Add(testa.IdIntrastat, testa);
                }
                else
                {
                    Entity.TesteIntrastatModificate.Add(testa.IdIntrastat, testa);
                }

                // Only new rows take the header's id; existing rows keep the IdIntra they were
                // loaded with.
                if (nuovo)
                    riga.IdIntra = testa.IdIntrastat;

                riga.Anno = testa.Anno;
                riga.CodiceIva = testa.CodiceIva;
                riga.DataDocumento = testa.DataDocumento;
                riga.Divisa = testa.Divisa;
                riga.Mese = testa.Mese;
                riga.NumeroDocumento = testa.NumeroDocumento;
                riga.Stato = testa.Stato;
                riga.TipoElenco = testa.Elenco;
                riga.Totale = testa.Totale;
                riga.Trimestre = testa.Trimestre;
                // Marks the row so that the next popup and a delete both work on the pending
                // header instead of the stored one.
                riga.Modificato = true;
            }
        }
        #endregion
    }
}
