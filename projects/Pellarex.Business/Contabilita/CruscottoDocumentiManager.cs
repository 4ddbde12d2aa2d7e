/*
 * Drives a dashboard that loads open documents from the server, lets the user pick rows and
 * amounts to close, and saves them as an accounting journal entry. OnInit creates the server
 * command and wires lookup filters and grid callbacks. Change handlers then keep each row's
 * closing amount, rounding and settle flag consistent, and maintain the running total
 * Entity.TotaleRighe, where rows with a negative VAT sign count against the total. Refresh and
 * Save go to the server through mServerCommand. A save that reports success clears the dashboard,
 * and Cancel clears it too.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.CRM;
using System.Linq;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// This class encapsulates the UI logic for 'CruscottoDocumenti' widget.
	/// </summary>
	public class CruscottoDocumentiManager : UIManagerBase
	{
        #region Public Properties

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public CruscottoDocumentiEntity Entity
        {
            // Returns null when mEntity is not a CruscottoDocumentiEntity; the handlers below
            // dereference Entity without checks, so they rely on the loaded entity being of this
            // type.
            get { return mEntity as CruscottoDocumentiEntity; }
        }

        /// <summary>
        /// Gets the Pellarex.EstroAF.CodeControlDescriptor.
        /// </summary>
        /// <value>
        /// The Pellarex.EstroAF.CodeControlDescriptor.
        /// </value>
        public CodeControlDescriptor Anagrafica
        {
            // The descriptors are not assigned in this class, yet OnInit and the handlers
            // dereference them, so they must already be set when OnInit runs.
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Pellarex.EstroAF.CodeControlDescriptor.
        /// </summary>
        /// <value>
        /// The Pellarex.EstroAF.CodeControlDescriptor.
        /// </value>
        public CodeControlDescriptor SezionaleIva
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Pellarex.EstroAF.CodeControlDescriptor.
        /// </summary>
        /// <value>
        /// The Pellarex.EstroAF.CodeControlDescriptor.
        /// </value>
        public CodeControlDescriptor SezionaleContabile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Pellarex.EstroAF.CodeControlDescriptor.
        /// </summary>
        /// <value>
        /// The Pellarex.EstroAF.CodeControlDescriptor.
        /// </value>
        public CodeControlDescriptor CausaleContabile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Pellarex.EstroAF.GridControlDescriptor.
        /// </summary>
        /// <value>
        /// The Pellarex.EstroAF.GridControlDescriptor.
        /// </value>
        public GridControlDescriptor RigheCruscottoDocumenti
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Pellarex.EstroAF.RadiolistControlDescriptor.
        /// </summary>
        /// <value>
        /// The Pellarex.EstroAF.RadiolistControlDescriptor.
        /// </value>
        public RadiolistControlDescriptor Analisi
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Pellarex.EstroAF.ChecklistControlDescriptor.
        /// </summary>
        /// <value>
        /// The Pellarex.EstroAF.ChecklistControlDescriptor.
        /// </value>
        public ChecklistControlDescriptor EscludiEffetti
        {
            get;
            protected set;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Handler for InitServices event.
        /// </summary>
        public override void OnInit()
        {
            // Every server call below (Refresh, Save, detail loading, AlbeTorCommon lookups) goes
            // through mServerCommand, so OnInit must run before any of them.
            mServerCommand = CreateCommand<ActionViewCommand>();

            SezionaleContabile.ViewName = "SezionaliContabili";
            CausaleContabile.ViewName = "CausaliContabili";

            // The filters are delegates called when a lookup browser opens, so they read the
            // Entity values current at that moment, not those present at init.
            SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
            CausaleContabile.BrowserFilter = CausaleContabile_BrowserFilter;
            SezionaleContabile.BrowserFilter = SezionaleContabile_BrowserFilter;
            // Rows come only from the server on Refresh; the user cannot add new ones in the grid.
            RigheCruscottoDocumenti.AllowAddNew = false;         

            RigheCruscottoDocumenti.BeforeDataEdit = RigheCruscottoDocumenti_BeforeDataEdit;
            // Opening a row's detail shows the linked journal entry rows, whose entity is built by
            // RigheCruscottoDocumenti_OnDetailGetEntity.
            RigheCruscottoDocumenti.DetailItemName = "RighePNCollegate";
            RigheCruscottoDocumenti.OnDetailGetEntity = RigheCruscottoDocumenti_OnDetailGetEntity;
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Called when [data loaded].
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Both calls reset the chosen party and VAT section, so a freshly loaded dashboard
            // starts with them empty; Analisi stays editable until a Refresh brings in rows.
            ImpostaViewNameAnagrafica();
            ImpostaViewNameSezionale(); 
            Analisi.IsReadOnly = false;
        }

        /// <summary>
        /// Raises the data changed event.
        /// </summary>
        /// <param name="e">The <see cref="EstroAF.DataChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Property names are matched as plain strings, so renaming an entity property silently
            // disconnects its handler.
            switch (e.Property)
            {
                case "BancheDitta":
                    ImpostaContoContabile();
                    break;
                case "TipoAnalisi":
                    OnDataChanged_TipoAnalisi();
                    break;
                case "DataRegistrazione":
                    OnDataChanged_DataRegistrazione();
                    break;
            }

        }

        /// <summary>
        /// Raises the slave data changed event.
        /// </summary>
        /// <param name="e">The <see cref="EstroAF.DataSlaveChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.Property)
            {
                case "IsSelected":
                    var rigaSelezionata = e.CurrentItem as RigaCruscottoDocumenti;
                    OnDataChanged_IsSelected(rigaSelezionata);
                    break;
                case "ImportoInChiusura":
                    var riga = e.CurrentItem as RigaCruscottoDocumenti;
                    OnDataChanged_ImportoInChiusura(e, riga);
                    break;
                case "SaldaDocumento":
                    var rigaSaldaDocumento = e.CurrentItem as RigaCruscottoDocumenti;
                    OnDataChanged_SaldaDocumento(rigaSaldaDocumento);
                    break;
                case "Arrotondamento":
                    var rigaArrotondamento = e.CurrentItem as RigaCruscottoDocumenti;
                    var oldValue = rigaArrotondamento.ImportoInChiusura;
                    // A non-zero rounding means the document is being fully settled, so the settle
                    // flag is forced on; a zero rounding leaves the flag as it was.
                    if (rigaArrotondamento.Arrotondamento != 0)
                    {
                        rigaArrotondamento.SaldaDocumento = true;
                    }
                    // The old closing amount is captured above, before the recalculation, so the
                    // total moves only by the difference. Example (Attiva): Saldo 100, rounding
                    // -0.50 gives a closing amount of 99.50, and the total drops by 0.50 from the
                    // old 100.
                    CalcolaImportoDaArrotondamento(rigaArrotondamento);
                    CalcolaTotaleRigheOldValue(rigaArrotondamento, oldValue);
                    break;
            }
        }

        /// <summary>
        /// Raises the action event.
        /// </summary>
        /// <param name="action">The action.</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            var result = new ResultEntity();
            // The current row may be null; ApriDocumento is guarded by OnAllowAction, while
            // ApriPrimaNota uses the row as it is.
            var riga = RigheCruscottoDocumenti.CurrentItem as RigaCruscottoDocumenti;

            switch (action)
            {
                case "Refresh":
                    // The server fills Entity's rows. Analisi is then locked while rows are
                    // present, so the analysis type cannot change under loaded data.
                    result = mServerCommand.ExecuteAction(action, Entity);
                    GestioneColonnaSaldoNetto();
                    Analisi.IsReadOnly = !Entity.Righe.IsEmpty;
                    break;
                case "ApriPrimaNota":
                    ClientCommand.ShowCard("PrimeNoteDocumenti", riga.IdPrimaNota);
                    break;
                case "ApriDocumento":
                    var widget = string.Empty;

                    // Only these four document types pick a widget; any other TipoDoc leaves
                    // widget empty before ShowCard.
                    switch (riga.TipoDoc)
                    {
                        case TipologiaDocumento.FatturaEmessa:
                            widget = "FattureEmesse";
                            break;
                        case TipologiaDocumento.NotaDiCreditoEmessa:
                            widget = "NoteAccreditoEmesse";
                            break;
                        case TipologiaDocumento.FatturaRicevuta:
                            widget = "FattureRicevute";
                            break;
                        case TipologiaDocumento.NotaDiCreditoRicevuta:
                            widget = "NoteAccreditoRicevute";
                            break;
                    }

                    ClientCommand.ShowCard(widget, riga.IdDoc);
                    break;
                case "Cancel":
                    // Cancel clears the rows locally, without a server call.
                    SvuotaCruscotto();
                    break;
                case "Save":
                    // OnBeforeAction has already checked the selection for Save; the outcome is
                    // shown by MessaggioCreazionePrimaNota.
                    result = mServerCommand.ExecuteAction(action, Entity);
                    MessaggioCreazionePrimaNota(result);
                    break;
            }
        }

        /// <summary>
        /// Called when [allow action].
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action)
        {
            // The base result is discarded; only the rule below decides.
            base.OnAllowAction(action);
            var riga = RigheCruscottoDocumenti.CurrentItem as RigaCruscottoDocumenti;

            // ApriDocumento is refused when there is no current row or it has no linked document (IdDoc 0).
            // Every other action is always allowed.
            return action != "ApriDocumento" || (riga != null && riga.IdDoc != 0);
        }

        /// <summary>
        /// Called when [before action].
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        protected override MessageList OnBeforeAction(string action)
        {
            // The base message list is discarded; only the row-selection check contributes
            // messages for Save.
            base.OnBeforeAction(action);
            var messageList = new MessageList();

            if (action == "Save")
            {
                ControlloRigheSelezionate(messageList);
            }

            return messageList;
        }

        #endregion
        #region Protected Fields

        /// <summary>
        /// Server command used from this center
        /// </summary>
        protected ActionViewCommand mServerCommand;

        #endregion

        #region Private methods

        private void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
        {
            // Only VAT sections whose Anno equals the year of DataRegistrazione are offered.
            arg.Filters.Add(new DataParameter("Sezionali",
                                              "Anno",
                                              null, DataType.Int, Operator.Equal,
                                              Entity.DataRegistrazione.Year));
        }

        private void CausaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            // Both filters are added on every browse; the value compared for TipoRegIva is a fixed
            // constant.
            arg.Filters.Add(new DataParameter("TipoRegIva",
                                              "TipoRegIva",
                                              null, DataType.Int, Operator.Equal,
                                              0));
            //Solo tipo movimento '1' (contabili)
            arg.Filters.Add(new DataParameter("TipoMovimento",
                                              "COGViewCausaliContabili.IdTipoMovimento",
                                              null, DataType.Int, Operator.Equal,
                                              1));
        }

        private void SezionaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            // The fiscal-year filter applies only when a valid fiscal year is stored; otherwise
            // the browser gets no filter from here.
            if (Entity.MelreRoIncPag != null && Entity.MelreRoIncPag.IsValid)
            {
                arg.Filters.Add(new DataParameter("CodEsercizio",
                    "CodEsercizio",
                    null,
                    DataType.Int,
                    Operator.Equal,
                    Entity.MelreRoIncPag.CodiceEsercizio));
            }
        }

        private void RigheCruscottoDocumenti_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var riga = arg.CurrentItem as RigaCruscottoDocumenti;

            // The three closing fields cannot be edited on an unselected row, and the edit is
            // refused with a message; other columns are not restricted here.
            if (arg.Property == "SaldaDocumento" || arg.Property == "ImportoInChiusura" || arg.Property == "Arrotondamento")
            {
                if (riga.IsSelected == TempTableColumnIsSelected.Unselected)
                {
                    arg.CancelMessage = new TextItem("Selezionare la riga prima di modificare i campi", -1);
                }
            }
        }

        private void RigheCruscottoDocumenti_OnDetailGetEntity(OpenDetailArg arg)
        {
            // Loads the linked journal entry rows from the server, keyed by the row's IdPrimaNota.
            var param = new RighePNCollegateParamEntity((arg.CurrentItem as RigaCruscottoDocumenti).IdPrimaNota);
            var res = mServerCommand.GetEntity<RighePNCollegateEntity>("RighePNCollegate", param);
            arg.InputEntity = res;
        }

        private void ImpostaViewNameAnagrafica()
        {
            // The chosen party is cleared on every call, so switching the analysis type never
            // keeps a customer as a supplier or the reverse. Other TipoAnalisi values leave
            // ViewName unchanged.
            Entity.IdAnagrafica = 0;

            switch (Entity.TipoAnalisi)
            {
                case TipoAnalisiCruscottoDoc.Passiva:
                    Anagrafica.ViewName = "AnagraficaFornitori";
                    break;
                case TipoAnalisiCruscottoDoc.Attiva:
                    Anagrafica.ViewName = "AnagraficaClienti";
                    break;
            }
        }

        private void ImpostaContoContabile()
        {
            // A zero bank selects the company's cash account. A non-zero bank uses that bank's
            // account, but an invalid bank leaves ContoContabile unchanged.
            if (Entity.BancheDitta != 0)
            {
                var banca = AlbeTorCommon.GetBancheDitta(mServerCommand.AlbeTor, Entity.BancheDitta);

                if (banca.IsValid)
                {
                    Entity.ContoContabile = banca.CodiceContoContabile;
                }
            }
            else
            {
                var parametriConti = AlbeTorCommon.GetParametriAziendaConti(mServerCommand.AlbeTor);
                Entity.ContoContabile = parametriConti.ContoCassa;
            }
        }

        private void ImpostaViewNameSezionale()
        {
            // The VAT section is cleared for the same reason as the party: sections differ between
            // the two analysis types.
            Entity.SezionaleIva = string.Empty;

            switch (Entity.TipoAnalisi)
            {
                case TipoAnalisiCruscottoDoc.Passiva:
                    SezionaleIva.ViewName = "SezionaliIvaPassivi";
                    break;
                case TipoAnalisiCruscottoDoc.Attiva:
                    SezionaleIva.ViewName = "SezionaliIvaAttivi";
                    break;
            }
        }

        private void SvuotaCruscotto()
        {
            // Rows, the lock on Analisi and the total are reset together, so the total never
            // refers to rows that are gone.
            Entity.Righe = null;
            Analisi.IsReadOnly = false;
            Entity.TotaleRighe = 0;
        }

        /// <summary>
        /// Shifts the total by the difference between the old and new closing amounts, with the
        /// sign reversed for credit notes. Example: total 500 and an invoice going from 100 to 80
        /// gives 480; a credit note doing the same gives 520.
        /// </summary>
        private void CalcolaTotaleRigheOldValue(RigaCruscottoDocumenti riga, decimal oldImporto)
        {
            if (IsNotaDiCredito(riga))
            {
                Entity.TotaleRighe = Entity.TotaleRighe + oldImporto - riga.ImportoInChiusura;
            }
            else
            {
                Entity.TotaleRighe = Entity.TotaleRighe - oldImporto + riga.ImportoInChiusura;
            }
        }
        
        private void OnDataChanged_DataRegistrazione()
        {
            // Looks up the fiscal year that contains the new registration date.
            var esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);

            // The new fiscal year is compared with the one still stored in MelreRoIncPag. This
            // must happen before the assignment below, otherwise the two always match and
            // numbering is never rechecked.
            if (esercizio.CodiceEsercizio != Entity.MelreRoIncPag.CodiceEsercizio)
            {
                RefreshNumerazioni();
            }

            Entity.MelreRoIncPag = esercizio;
        }

        private void RefreshNumerazioni()
        {
            // With no accounting section chosen there is no numbering to check.
            if (string.IsNullOrWhiteSpace(Entity.SezionaleContabile))
            {
                return;
            }

            // Only verifies that a numbering exists for definitive journal entries of this section
            // at the new date; nothing is stored, and a missing one raises a warning attached to
            // the SezionaleContabile field.
            var numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor,
                TipologiaDocumento.PrimaNotaDefinitiva, Entity.DataRegistrazione, TipoFamigliaDocumento.Contabile,
                TipoRegistro.Nessuno, Entity.SezionaleContabile);

            if (!numerazioneDocumento.IsValid)
            {
                var messageList = new MessageList();
                messageList.Add(new MessageItem("Sezionale non presente", -1, "SezionaleContabile"));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
            }
        }

        private void OnDataChanged_TipoAnalisi()
        {
            ImpostaViewNameAnagrafica();
            ImpostaViewNameSezionale();

            // Attiva sets causale INC and enables EscludiEffetti. Otherwise the causale is PAG,
            // EscludiEffetti is locked, and EscludiTipoEffetti is cleared so a choice made earlier
            // cannot persist unseen.
            if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Attiva)
            {
                Entity.CausaleContabile = "INC";
                EscludiEffetti.IsReadOnly = false;
            }
            else
            {
                Entity.CausaleContabile = "PAG";
                EscludiEffetti.IsReadOnly = true;
                Entity.EscludiTipoEffetti = false;
            }
        }

        private void OnDataChanged_IsSelected(RigaCruscottoDocumenti riga)
        {
            // If the settle flag is set with no amount, the amount is first filled with Saldo.
            // Selecting adds Saldo to the total, while deselecting removes ImportoInChiusura.
            // Example: selecting an invoice with Saldo 200 adds 200; deselecting it after changing
            // the amount to 150 subtracts 150.
            ControlloSaldaDocumento(riga);

            if (riga.IsSelected == TempTableColumnIsSelected.Selected)
            {
                if (IsNotaDiCredito(riga))
                {
                    Entity.TotaleRighe -= riga.Saldo;
                }
                else
                {
                    Entity.TotaleRighe += riga.Saldo;
                }
            }
            else
            {
                if (IsNotaDiCredito(riga))
                {
                    Entity.TotaleRighe += riga.ImportoInChiusura;
                }
                else
                {
                    Entity.TotaleRighe -= riga.ImportoInChiusura;
                }

                // The row is reset only after the total has used its ImportoInChiusura, which
                // would otherwise already be zero.
                riga.SaldaDocumento = false;
                riga.ImportoInChiusura = 0;
                riga.Arrotondamento = 0;
            }
        }

        private bool IsNotaDiCredito(RigaCruscottoDocumenti riga)
        {
            // Credit notes are recognised by the negative VAT sign, not by TipoDoc.
            return riga.SegnoIva == Segno.Negativo;
        }

        private void OnDataChanged_SaldaDocumento(RigaCruscottoDocumenti riga)
        {
            // Turning the flag on for a row not yet selected adds Saldo to the total. A partial
            // non-zero amount then gets a rounding that covers the gap. Turning it off clears only
            // the rounding and keeps the amount.
            if (riga.SaldaDocumento)
            {
                if (riga.IsSelected == TempTableColumnIsSelected.Unselected)
                {
                    if (IsNotaDiCredito(riga))
                    {
                        Entity.TotaleRighe -= riga.Saldo;
                    }
                    else
                    {
                        Entity.TotaleRighe += riga.Saldo;
                    }
                }

                if (riga.ImportoInChiusura != riga.Saldo && riga.ImportoInChiusura != 0)
                {
                    CalcolaArrotondamento(riga);
                }
            }
            else
            {
                riga.Arrotondamento = 0;
            }
        }

        private void OnDataChanged_ImportoInChiusura(DataSlaveChangedEventArgs e, RigaCruscottoDocumenti riga)
        {
            // The rounding is cleared first and recomputed below only when the settle flag is on;
            // an amount of zero also deselects the row.
            riga.Arrotondamento = 0;

            if (riga.ImportoInChiusura == 0)
            {
                riga.IsSelected = TempTableColumnIsSelected.Unselected;
            }

            // The total is adjusted only when the old amount was non-zero; for example, going from
            // 0 to 50 leaves the total unchanged.
            if ((decimal)e.OldValue != 0)
            {
                CalcolaTotaleRigheOldValue(riga, (decimal)e.OldValue);
            }

            if (riga.SaldaDocumento && riga.ImportoInChiusura != riga.Saldo)
            {
                CalcolaArrotondamento(riga);
            }
        }

        private MessageList ControlloRigheSelezionate(MessageList messageList)
        {
            // Returns at the first selected row without adding a message; with null or no selected
            // rows, an error is added that blocks the save.
            if (Entity.Righe != null)
            foreach (RigaCruscottoDocumenti riga in Entity.Righe)
            {
                if (riga.IsSelected == TempTableColumnIsSelected.Selected)
                {
                    return messageList;
                }
            }

            messageList.Add(new MessageItem("Selezionare almeno una riga", -1, MessageType.Error));
            return messageList;
        }

        private void GestioneColonnaSaldoNetto()
        {
            // Attiva hides the SaldoNetto column on each Refresh; the other type shows it again if
            // it was hidden.
            if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Attiva)
            {
                RigheCruscottoDocumenti.HiddenColumns.Add("SaldoNetto");
            }
            else
            {
                if (RigheCruscottoDocumenti.HiddenColumns.Contains("SaldoNetto"))
                {
                    RigheCruscottoDocumenti.HiddenColumns.Remove("SaldoNetto");
                }
            }
        }

        private static void ControlloSaldaDocumento(RigaCruscottoDocumenti riga)
        {
            // Fills the amount only when it is zero, so a partial amount the user entered is kept.
            if (riga.SaldaDocumento && riga.ImportoInChiusura == 0)
            {
                riga.ImportoInChiusura = riga.Saldo;
            }
        }

        private void MessaggioCreazionePrimaNota(ResultEntity result)
        {
            // Reads the server's Completata and IdPrimaNota values. On success the dashboard is
            // cleared whatever the user answers; on failure the server's messages are shown and
            // the rows stay for correction.
            if (result.Data.Get<bool>("Completata"))
            {
                var risposta = ClientCommand.ShowUserMessage(
                                         new TextItem("Creazione della prima nota avvenuta con successo. Vuoi aprirla?",
                                                      -1),
                                         UserMessageButton.YesNo);

                if (risposta == UserMessageResult.Yes)
                {
                    ClientCommand.ShowCard("PrimeNoteContabili", result.Data.Get<int>("IdPrimaNota"));
                }

                SvuotaCruscotto();
            }
            else
            {
                ClientCommand.ShowUserMessage(new TextItem("Creazione della prima nota non riuscita", -1),
                                 result.MessageList);
            }
        }

        private void CalcolaArrotondamento(RigaCruscottoDocumenti riga)
        {
            if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Attiva)
            {
                // Attiva: amount minus Saldo, so Saldo 100 with amount 99.50 gives -0.50; Passiva
                // reverses it and gives +0.50 for the same values.
                riga.Arrotondamento = riga.ImportoInChiusura - riga.Saldo;
            }
            else
            {
                riga.Arrotondamento = riga.Saldo - riga.ImportoInChiusura;
            }
        }

        private void CalcolaImportoDaArrotondamento(RigaCruscottoDocumenti riga)
        {
            if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Attiva)
            {
                // Inverse of CalcolaArrotondamento: Attiva gives 100 + (-0.50) = 99.50, and
                // Passiva gives 100 - 0.50 = 99.50, so the two calculations round-trip.
                riga.ImportoInChiusura = riga.Saldo + riga.Arrotondamento;
            }
            else
            {
                riga.ImportoInChiusura = riga.Saldo - riga.Arrotondamento;
            }
        }

        #endregion
    }
}
