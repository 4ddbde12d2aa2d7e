/*
 * Drives a screen that lists accounting rows for checking, lets the user select them, and can
 * register a prima nota from that selection through the server-side ActionViewCommand. OnInit sets
 * up the lookup descriptors with their views, masks and browse filters. OnDataChanged reacts to
 * edits of the registration date, the two mode flags and the property code by updating the
 * esercizio, the read-only state and the default registration values. OnDataSlaveChanged keeps the
 * totals in step with row selection. For Save, OnBeforeAction may ask for confirmation when there
 * is a scostamento, and ActionSave reports the outcome and clears the dashboard.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// View model della schermata <b>Prime note contabili da provvisorie</b>.
    /// </summary>
    public class GestioneScrittureVerificateManager : UIManagerBase
    {
        #region fields

        /// <summary>
        /// Server command created in OnInit and null before it. It runs Refresh and Save and
        /// supplies the AlbeTor used for esercizio and property lookups.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        #endregion fields

        #region costruttori

        public GestioneScrittureVerificateManager()
        {
        }

        #endregion costruttori

        #region proprietà pubbliche

        /// <summary>
        /// Entità principale del modello
        /// </summary>
        public GestioneScrittureVerificateEntity Entity
        {
            // The as cast yields null for an entity of another type, and every member here that
            // dereferences Entity would then throw NullReferenceException.
            get { return mEntity as GestioneScrittureVerificateEntity; }
        }

        /// <summary>
        /// Descrittore del controllo <b>ContoContabile</b>
        /// </summary>
        public CodeControlDescriptor ContoContabile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>CausaleContabile</b>
        /// </summary>
        public CodeControlDescriptor CausaleContabile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>CausaleContabileRegistrazione</b>
        /// </summary>
        public CodeControlDescriptor CausaleContabileRegistrazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>ContoContabileRegistrazione</b>
        /// </summary>
        public CodeControlDescriptor ContoContabileRegistrazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>ProprietaRegistrazione</b>
        /// </summary>
        public CodeControlDescriptor ProprietaRegistrazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>DataRegistrazione</b>
        /// </summary>
        public ControlDescriptor DataRegistrazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>EffettuaRegistrazione</b>
        /// </summary>
        public ControlDescriptor EffettuaRegistrazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>Filtri</b>
        /// </summary>
        public ControlDescriptor Filtri
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>SezionaleContabileRegistrazione</b>
        /// </summary>
        public CodeControlDescriptor SezionaleContabileRegistrazione
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>RigheContabili</b>
        /// </summary>
        public ListViewControlDescriptor RigheContabili
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>RegistrazioneDettagliata</b>
        /// </summary>
        public ControlDescriptor RegistrazioneDettagliata
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>WarningBloccanti</b>
        /// </summary>
        public ControlDescriptor WarningBloccanti
        {
            get;
            protected set;
        }

        #endregion proprietà pubbliche

        #region metodi

        /// <summary>
        /// mServerCommand is created first because OnDataChanged and
        /// ImpostaSezionaleContabileRegistrazione read its AlbeTor. The filter descriptors and
        /// the registration descriptors share view names but not filters: the causale filter
        /// applies only to the registration control.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            
            // imposta descrittore controllo codice causale contabile
            CausaleContabile.ViewName = "CausaliContabili";

            // imposta descrittore controllo codice conto contabile
            ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
            ContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            // The same mask, browse filter and browse start are applied to
            // ContoContabileRegistrazione below, so both account pickers offer the same set of
            // accounts.
            ContoContabile.BrowserFilter = ContoContabile_BrowserFilter;
            ContoContabile.BrowserStart = UIUtility.BrowserStartPDC;

            // imposta descrittore controllo codice causale contabile
            CausaleContabileRegistrazione.ViewName = "CausaliContabili";
            CausaleContabileRegistrazione.BrowserFilter = CausaleContabileRegistrazione_BrowserFilter;

            // imposta descrittore controllo codice conto contabile
            ContoContabileRegistrazione.ViewName = "PianoDeiContiSoloSottoconti";
            ContoContabileRegistrazione.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContoContabileRegistrazione.BrowserFilter = ContoContabile_BrowserFilter;
            ContoContabileRegistrazione.BrowserStart = UIUtility.BrowserStartPDC;

            // imposta il descrittore del controllo sezionale contabile registrazione
            SezionaleContabileRegistrazione.ViewName = "SezionaliContabili";
            // The filter runs when the browser opens, so the sezionali offered follow whatever
            // esercizio DataRegistrazione has set by then.
            SezionaleContabileRegistrazione.BrowserFilter = SezionaleContabileRegistrazione_BrowserFilter;

            ProprietaRegistrazione.ViewName = "ProprietaPrimeNoteCont";
            // Limits the choice to properties with PNDocumento false.
            ProprietaRegistrazione.BrowserFilter = ProprietaRegistrazione_BrowserFilter;
        }

        /// <summary>
        /// Adds nothing beyond the base load handling.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "DataRegistrazione":
                    // A null date skips the lookup, so the esercizio keeps its previous value when
                    // the date is cleared, as ImpostaDefault does in verified-only mode.
                    if (!DBHelper.IsNullDate(Entity.DataRegistrazione))
                    {
                        // The esercizio derived from the date is what
                        // SezionaleContabileRegistrazione_BrowserFilter uses to narrow the
                        // sezionali.
                        Entity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione));
                    }
                    break;

                case "EffettuaRegistrazione":
                    // Both calls depend only on VisualizzaSoloRigheVerificate. Toggling this flag
                    // therefore re-applies that mode's defaults and overwrites any registration
                    // values the user had typed.
                    CompilaImpostazioni();
                    ImpostaDefault();
                    break;

                case "CodProprietaRegistrazione":
                    // Copies the property's definitive sezionale into the registration, or clears
                    // the sezionale when the code is empty.
                    ImpostaSezionaleContabileRegistrazione();
                    break;

                case "VisualizzaSoloRigheVerificate":
                    // Verified-only mode turns registration off and then locks and clears the
                    // registration fields.
                    if (Entity.VisualizzaSoloRigheVerificate)
                        Entity.EffettuaRegistrazione = false;
                    CompilaImpostazioni();
                    ImpostaDefault();
                    break;

            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // * Calcola Totali --------------------------------------
            RigaContabileVerifica item = e.CurrentItem as RigaContabileVerifica;
            // Only changes to IsSelected on a RigaContabileVerifica row update the totals. Edits
            // to other row properties leave them as they are.
            if ((e.Property == "IsSelected") && (item != null))
            {
                Entity.ImpostaTotali(item);
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            var result = new ResultEntity();

            switch (action)
            {
                case "Refresh":
                    // The server call fills the entity and its return value is not checked here.
                    mServerCommand.ExecuteAction("Refresh", this.Entity);
                    break;

                case "ApriPrimaNota":
                    RigaContabileVerifica rigaContabile = RigheContabili.CurrentItem as RigaContabileVerifica;
                    if (rigaContabile != null)
                    {
                        // Rows tied to a VAT register (TipoRegistro other than Nessuno) open the
                        // document prima nota card, and the others open the plain accounting one.
                        // With no current row nothing opens.
                        if (rigaContabile.TipoRegistro != TipoRegistro.Nessuno)
                        {
                            ClientCommand.ShowCard("PrimeNoteDocumenti", rigaContabile.IdPrimaNota);
                        }
                        else
                        {
                            ClientCommand.ShowCard("PrimeNoteContabili", rigaContabile.IdPrimaNota);
                        }
                    }
                    break;

                case "Cancel":
                    // Cancel empties rows and totals and unlocks the filters. Clean only unlocks
                    // the filters and keeps the rows.
                    SvuotaCruscotto();
                    ImpostaReadOnlyFiltri(false);
                    break;

                case "Clean":
                    ImpostaReadOnlyFiltri(false);
                    break;

                case "Save":
                    // The returned result is discarded here, since ActionSave shows its own
                    // messages.
                    ActionSave();
                    break;
            }
        }
        private ResultEntity ActionSave()
        {
            var result = mServerCommand.ExecuteAction("Save", this.Entity);
            // A null result or one with errors shows nothing and keeps the rows. It only reaches
            // the filter unlock below.
            if (result != null && !result.MessageList.HasErrors)
            {
                // An IdPrimaNota in the returned data means a prima nota was created. The user may
                // open it, and the rows are cleared either way.
                if (result.HasData && result.Data.Contains("IdPrimaNota"))
                {
                    if (ClientCommand.ShowUserMessage(new TextItem("Creazione della Prima Nota avvenuta con successo. Vuoi aprirla?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        ClientCommand.ShowCard("PrimeNoteContabili", result.Data.Get<int>("IdPrimaNota"));
                    SvuotaCruscotto();
                }
                else
                {
                    // With no IdPrimaNota, any returned messages are shown as warnings and the
                    // rows stay. With no messages, a success notice is shown and the rows are
                    // cleared.
                    if (result.MessageList != null && result.MessageList.Count > 0)
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), result.MessageList);
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Operazione terminata con successo"));
                        SvuotaCruscotto();
                    }
                }
            }
            // Runs on every path, failures included.
            ImpostaReadOnlyFiltri(false);
            return result;
        }
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList list = new MessageList();
            if (action == "Save")
            {
                // Confirmation is asked only outside verified-only mode and only when Scostamento
                // is nonzero. Answering No sets EffettuaRegistrazione false and returns an error
                // item. Answering Yes sets it true, so the scostamento prima nota is requested
                // even if the user had not ticked the option.
                if (!Entity.VisualizzaSoloRigheVerificate)
                {
                    if (Entity.Scostamento != 0)
                    {
                        if (ClientCommand.ShowUserMessage(new TextItem("Sono state selezionate righe che generano uno scostamento. Verrà registrata la Prima nota di scostamento.\nSi vuole continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                        {
                            Entity.EffettuaRegistrazione = false;
                            list.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                        }
                        else
                            Entity.EffettuaRegistrazione = true;
                    }
                }
            }
            return list;
        }

        #region metodi protected

        private void ProprietaRegistrazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Keeps only properties with PNDocumento false.
            arg.Filters.Add(new DataParameter("PNDocumento", "PNDocumento", null, DataType.Boolean, Operator.Equal, false));
        }

        private void SezionaleContabileRegistrazione_BrowserFilter(BrowserFilterArg arg)
        {
            // colloca prossimo numero doc su esercizio di registrazione
            if (Entity.EsercizioRegistrazioneEDI != null && Entity.EsercizioRegistrazioneEDI.IsValid)
            {
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.String, Operator.Equal, Entity.EsercizioRegistrazioneEDI.CodiceEsercizio));
            }
        }

        private void CausaleContabileRegistrazione_BrowserFilter(BrowserFilterArg arg)
        {
            // filtra su stampa registro IVA corretta
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGViewCausaliContabili", DataType.String, Operator.Equal, TipoRegistro.Nessuno));
        }

        /// <summary>
        /// Shared by both account descriptors, so any change here affects the filter account picker
        /// and the registration account picker alike.
        /// </summary>
        private void ContoContabile_BrowserFilter(BrowserFilterArg arg)
        {
            // filtra su tipo conto necessario per descrizioni
            arg.Filters.ForceWherePattern += "TipoCliFor AND GeneraScadenze ";
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.String, Operator.Equal, 0));

            // filtra su conto campo previsto per generazione scadenze
            arg.Filters.Add(new DataParameter("GeneraScadenze", "GeneraScadenze", null, DataType.Boolean, Operator.Equal, false));

            // filtra su fine validità attiva
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern already holds the two conditions above at this point, so the AND is
                // always added. With validity enabled the pattern reads "TipoCliFor AND
                // GeneraScadenze  AND (FineValiditaData OR FineValiditaNulla) ".
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern += " AND ";
                arg.Filters.ForceWherePattern += "(FineValiditaData OR FineValiditaNulla) ";
                // Two parameter names on the same FineValidita column let the OR pattern accept
                // accounts that end on or after DataRegistrazione or have no end date.
                arg.Filters.Add(new DataParameter("FineValiditaData", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Locks or unlocks the filter controls, and the code shown only passes false.
        /// </summary>
        protected virtual void ImpostaReadOnlyFiltri(bool value)
        {
            ContoContabile.IsReadOnly = value;
            CausaleContabile.IsReadOnly = value;
            Filtri.IsReadOnly = value;
        }
        /// <summary>
        /// Svuota la lista delle righe contabili e cancella i totali
        /// </summary>
        protected virtual void SvuotaCruscotto()
        {
            // Also sets EffettuaRegistrazione false, so a later Save does not request registration
            // until the user sets it again.
            Entity.RigheContabili = null;
            Entity.TotaleDareVB = 0;
            Entity.TotaleAvereVB = 0;
            Entity.Scostamento = 0;
            Entity.EffettuaRegistrazione = false;
        }
        protected virtual void CompilaImpostazioni()
        {
            // In verified-only mode every registration control becomes read-only. Otherwise they
            // all become editable.
            ContoContabileRegistrazione.IsReadOnly = Entity.VisualizzaSoloRigheVerificate;
            CausaleContabileRegistrazione.IsReadOnly = Entity.VisualizzaSoloRigheVerificate;
            ProprietaRegistrazione.IsReadOnly = Entity.VisualizzaSoloRigheVerificate;
            SezionaleContabileRegistrazione.IsReadOnly = Entity.VisualizzaSoloRigheVerificate;
            DataRegistrazione.IsReadOnly = Entity.VisualizzaSoloRigheVerificate;
            RegistrazioneDettagliata.IsReadOnly = Entity.VisualizzaSoloRigheVerificate;
            WarningBloccanti.IsReadOnly = Entity.VisualizzaSoloRigheVerificate;
        }
        protected virtual void ImpostaDefault()
        {
            if (!Entity.VisualizzaSoloRigheVerificate)
            {
                // Defaults are causale GC, property DFPN, that property's sezionale, the
                // application date and detailed registration. The sezionale is set by an explicit
                // call rather than by waiting for a change event on the property code.
                Entity.CodCausaleRegistrazione = "GC";
                Entity.CodProprietaRegistrazione = "DFPN";
                ImpostaSezionaleContabileRegistrazione();
                Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                Entity.RegistrazioneDettagliata = true;
            }
            else
            {
                // Verified-only mode clears every registration field and stores the null date
                // value.
                Entity.CodContoRegistrazione = string.Empty;
                Entity.CodCausaleRegistrazione = string.Empty;
                Entity.CodProprietaRegistrazione = string.Empty;
                Entity.SezionaleContabileRegistrazione = string.Empty;
                Entity.DataRegistrazione = DBHelper.NullDateValue;
                Entity.RegistrazioneDettagliata = false;
            }
        }
        protected virtual void ImpostaSezionaleContabileRegistrazione()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CodProprietaRegistrazione))
            {
                ProprietaDocumentoContabile proprieta = AlbeTorCommon.GetProprietaDocumentoContabile(mServerCommand.AlbeTor, Entity.CodProprietaRegistrazione);
                // An invalid property, or one without a definitive sezionale, leaves the current
                // sezionale unchanged. Only an empty code clears it.
                if (proprieta.IsValid && !string.IsNullOrWhiteSpace(proprieta.SezionaleContabileDefinitivo))
                {
                    Entity.SezionaleContabileRegistrazione = proprieta.SezionaleContabileDefinitivo;
                }
            }
            else
            {
                Entity.SezionaleContabileRegistrazione = string.Empty;
            }
        }

        #endregion metodi protected

        #endregion metodi
    }
}
