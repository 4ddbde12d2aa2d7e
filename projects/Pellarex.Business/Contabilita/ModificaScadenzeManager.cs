/*
 * Drives a modal window for editing the installments of a due-date entry. Master rows of
 * RigheScadenze are the installments, and Slave rows are treated as closings linked to them. On
 * load the original balance is stored as TotaleScadenza; each later edit recomputes TotaleApertura
 * and the Scostamento still to be spread, and a newly added row is prefilled from an existing one
 * with that Scostamento as its amount. Amount edits keep the base-currency columns in step and may
 * reset a supplier row's authorization state. OK checks for zero-amount rows, then sends the
 * entity to the server's Confirm action.
 */
namespace Pellarex.Contabilita
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Scadenziario;
    using System;
    using System.Linq;

    public class ModificaScadenzeManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public CodeControlDescriptor Scadenze_IdBancaCliFor { get; protected set; }

        public ModificaScadenzeManager()
        {

        }

        public CodeControlDescriptor Aperture_Dare { get; protected set; }
        public CodeControlDescriptor Aperture_Avere { get; protected set; }
        public ModificaScadenzeEntity Entity => (mEntity as ModificaScadenzeEntity);
        public GridControlDescriptor Aperture { get; protected set; }
        public GridControlDescriptor Chiusure { get; protected set; }

        #region OnEventHandler
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
            Aperture.AfterDelete = Aperture_AfterDelete;
            Aperture.BeforeDataEdit = Aperture_BeforeDataEdit;
            Aperture.BeforeDelete = Aperture_BeforeDelete;
            Scadenze_IdBancaCliFor.ViewName = "BancheFornitoriLinked";
            // The bank lookup starts on the supplier view. BrowserStart switches the view by
            // anagrafica type each time the browser opens, and BrowserFilter limits it to the
            // entity's own IdAnagrafica.
            Scadenze_IdBancaCliFor.BrowserStart = Scadenze_BancheCliFor_BrowserStart;
            Scadenze_IdBancaCliFor.BrowserFilter = Scadenze_BancheCliFor_BrowserFilter;
            Chiusure.AllowAddNew = false;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The balance is Dare minus Avere over all master rows; for example, Dare 1000 and
            // Avere 0 give 1000. It is stored once here as the target, and TotaleApertura starts
            // equal to it, so Scostamento starts at 0.
            Entity.TotaleScadenza = Entity.RigheScadenze.Master.Sum(a => a.Dare) - Entity.RigheScadenze.Master.Sum(a => a.Avere);
            Entity.TotaleApertura = Entity.TotaleScadenza;
            Entity.Scostamento = 0M;
            // A side whose loaded total is zero is locked, so amounts can only be entered on the
            // side the entry already uses.
            Aperture_Dare.IsReadOnly = Entity.RigheScadenze.Master.Sum(a => a.Dare) == 0;
            Aperture_Avere.IsReadOnly = Entity.RigheScadenze.Master.Sum(a => a.Avere) == 0;
            // When the entry is in the base currency, the VB columns would repeat Dare and Avere,
            // so they are hidden in both grids.
            if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                Aperture.HiddenColumns.Add("DareVB");
                Aperture.HiddenColumns.Add("AvereVB");

                Chiusure.HiddenColumns.Add("DareVB");
                Chiusure.HiddenColumns.Add("AvereVB");
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);
            var msg = new MessageList();
            if (action == SystemActions.Ok)
            {
                CheckRateImportoZero(msg);
            }
            return msg;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == SystemActions.Ok)
            {
                // Confirm runs after the base handler and only for OK; by this point
                // OnBeforeAction has already checked for zero-amount rows.
                Confirm();
            }
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            var currentRow = e.CurrentItem as RigaTemporaneoScadenzeManutenzione;
            // An IdScadenza of 0 marks a row just added in the grid, which is first filled from an
            // existing row.
            if (currentRow.IdScadenza == 0)
            {
                AggiungiNuovaRiga(currentRow, e.Property);
            }
            // Changing only StatoEffetto or IdPagamento does not flag the row as modified; any
            // other property does.
            if (e.Property != nameof(currentRow.StatoEffetto) && e.Property != nameof(currentRow.IdPagamento))
            {
                currentRow.ScadenzaModificata = true;
            }
            switch (e.Property)
            {
                case nameof(currentRow.Dare):
                    OnDataSlaveChanged_ImportoDare(currentRow, (decimal)e.OldValue);
                    break;
                case nameof(currentRow.Avere):
                    OnDataSlaveChanged_ImportoAvere(currentRow, (decimal)e.OldValue);
                    break;
                case nameof(currentRow.StatoEffetto):
                    OnDataSlaveChanged_StatoEffetto();
                    break;
                case nameof(currentRow.DataScadenza):
                    ControlloStatoAutorizzazione(currentRow);
                    break;
            }
            AggiornaTotali();
        }

        private void CheckRateImportoZero(MessageList msg)
        {
            // A row with both Dare and Avere at zero is an installment with no amount, and its
            // presence blocks saving.
            if (Entity.RigheScadenze.Master.Where(a => a.Dare == 0 && a.Avere == 0).Count() != 0)
            {
                msg.Add(new MessageItem("Attenzione! Non è possibile salvare rate con importo zero."));
            }
        }

        private void Aperture_BeforeDelete(BeforeDeleteArg arg)
        {
            var current = arg.CurrentItem as RigaTemporaneoScadenzeManutenzione;
            // A NumeroRata of 0 on a saved row marks the automatic installment, which cannot be
            // deleted. The closings check runs afterwards and replaces the message when any Slave
            // row exists; because it looks at all Slave rows, any linked closing blocks deleting
            // any row.
            if (current.NumeroRata == 0 && current.IdScadenza != 0)
            {
                arg.CancelMessage = new TextItem("Rata automatica non cancellabile");
            }
            if (CheckChiusureCollegate(true))
            {
                arg.CancelMessage = new TextItem("Rata chiusa/parzialmente chiusa non cancellabile");
            }

        }

        private void Aperture_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var current = arg.CurrentItem as RigaTemporaneoScadenzeManutenzione;
            if (current.NumeroRata == 0 && current.IdScadenza != 0)
            {
                arg.CancelMessage = new TextItem("Rata automatica non editabile");
            }
            // When there are no master rows yet, a row with NumeroRata 0 becomes installment 1
            // before it is edited.
            if (current.NumeroRata == 0 && Entity.RigheScadenze.Master.Count == 0)
            {
                current.NumeroRata = 1;
            }
        }

        private void Aperture_AfterDelete(AfterDeleteArg obj)
        {
            AggiornaTotali();
        }

        /// <summary>
        /// Copies identity, payment and bank data from a template row and gives the new row the
        /// current Scostamento as its amount. The template index is Count − 2 when there are two or
        /// more rows, otherwise 1. For example, with 3 rows it copies index 1, the row before the
        /// last; with 0 or 1 rows nothing is copied.
        /// </summary>
        private void AggiungiNuovaRiga(RigaTemporaneoScadenzeManutenzione current, string campoModificato)
        {
            var stop = 1;
            if (Entity.RigheScadenze.Master.Count() > 1)
            {
                stop = Entity.RigheScadenze.Master.Count() - 2;
            }
            if (Entity.RigheScadenze.Master.Count > stop)
            {
                var prev = Entity.RigheScadenze.Master[stop];
                if (prev == null)
                    return;
                current.IdScadenza = prev.IdScadenza;
                // The new installment is numbered one past the template and flagged as modified.
                // When the authorization module is licensed, it also starts as DaAutorizzare.
                current.NumeroRata = (short)(prev.NumeroRata + 1);
                current.DivisaApertura = prev.DivisaApertura;
                current.Partita = prev.Partita;
                current.NumeroDocumento = prev.NumeroDocumento;
                current.DataDoc = prev.DataDoc;
                current.ScadenzaModificata = true;
                current.IdAnagrafica = prev.IdAnagrafica;
                current.TipoAnagrafica = prev.TipoAnagrafica;
                current.RagioneSociale = prev.RagioneSociale;
                current.IdDoc = prev.IdDoc;
                current.TipoDocumento = prev.TipoDocumento;
                if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                {
                    current.StatoAutorizzazioneScadenza = StatoAutorizzazioneScadenze.DaAutorizzare;
                }

                // The property the user has just changed is not copied, so the value they typed
                // survives; payment and bank fields are matched by the literal names given here.
                if (campoModificato != nameof(current.DataScadenza))
                    current.DataScadenza = prev.DataScadenza;
                if (campoModificato != nameof(current.Annotazioni))
                    current.Annotazioni = prev.Annotazioni;
                if (campoModificato != "TipologiaPagamento")
                {
                    current.IdPagamento = prev.IdPagamento;
                    current.DescrizionePagamento = prev.DescrizionePagamento;
                }
                if (campoModificato != nameof(current.StatoEffetto))
                    current.StatoEffetto = prev.StatoEffetto;
                if (campoModificato != "BancaCliente")
                {
                    current.IdBancaCliente = prev.IdBancaCliente;
                    current.DescrizioneBancaCliente = prev.DescrizioneBancaCliente;
                }
                if (campoModificato != "BancaDitta")
                {
                    current.IdBancaDitta = prev.IdBancaDitta;
                    current.DescrizioneBancaDitta = prev.DescrizioneBancaDitta;
                }
                var cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, current.DivisaApertura, current.DataScadenza);
                // The amount goes on the same side as the template: Dare takes Scostamento, and
                // Avere takes its absolute value. Example: a target of 1000 with the remaining
                // rows totalling 600 leaves a Scostamento of 400, so the new row gets Dare 400.
                // The VB value equals the amount in the base currency; otherwise it is converted
                // at the rate for the due date.
                if (prev.Dare > 0)
                {
                    current.Dare = Entity.Scostamento;
                    if (current.DivisaApertura == CurrentUserContext.DivisaBase(UserContext.Current))
                    {
                        current.DareVB = current.Dare;
                    }
                    else
                    {
                        current.DareVB = cambio.ControvaloreVB(current.Dare);
                    }
                }
                else
                {
                    current.Avere = Math.Abs(Entity.Scostamento);
                    if (current.DivisaApertura == CurrentUserContext.DivisaBase(UserContext.Current))
                    {
                        current.AvereVB = current.Avere;
                    }
                    else
                    {
                        current.AvereVB = cambio.ControvaloreVB(current.Avere);
                    }
                }
            }
        }

        private void OnDataSlaveChanged_StatoEffetto()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione! La modifica dello stato effetto non comporta aggiornamenti di eventuali distinte collegate"));
            }
        }

        private void OnDataSlaveChanged_ImportoAvere(RigaTemporaneoScadenzeManutenzione current, decimal oldValue)
        {
            // When Slave rows exist and the user answers No, the old Avere is put back. Otherwise
            // the VB amount is brought in line and the totals are rebuilt. The authorization check
            // runs in both cases.
            if (CheckChiusureCollegate(false) == false)
            {
                current.Avere = oldValue;
            }
            else
            {
                if (current.DivisaApertura == CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    current.AvereVB = current.Avere;
                }
                else
                {
                    Controvaluta(current, false);
                }
                AggiornaTotali();
            }
            ControlloStatoAutorizzazione(current);
        }

        private void OnDataSlaveChanged_ImportoDare(RigaTemporaneoScadenzeManutenzione current, decimal oldValue)
        {
            // Mirrors the Avere handler for the Dare side.
            if (CheckChiusureCollegate(false) == false)
            {
                current.Dare = oldValue;
            }
            else
            {
                if (current.DivisaApertura == CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    current.DareVB = current.Dare;
                }
                else
                {
                    Controvaluta(current, true);
                }
                AggiornaTotali();
            }
            ControlloStatoAutorizzazione(current);
        }

        private void ControlloStatoAutorizzazione(RigaTemporaneoScadenzeManutenzione riga)
        {
            // Applies only to supplier rows that already have an authorization state, and only
            // with the module licensed. An Avere-only row is measured on AvereVB and any other row
            // on DareVB; reaching the threshold requires authorization. Example: with a threshold
            // of 5000, AvereVB 6000 and DareVB 0 give DaAutorizzare, while AvereVB 3000 gives
            // Autorizzata.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && riga.StatoAutorizzazioneScadenza != StatoAutorizzazioneScadenze.Nessuno && riga.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                if (riga.AvereVB != decimal.Zero && riga.DareVB == decimal.Zero)
                    riga.StatoAutorizzazioneScadenza = (riga.AvereVB >= Entity.SogliaAutorizzazione) ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                else
                    riga.StatoAutorizzazioneScadenza = (riga.DareVB >= Entity.SogliaAutorizzazione) ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
            }
        }

        private void Controvaluta(RigaTemporaneoScadenzeManutenzione current, bool dare)
        {
            // Uses the exchange rate of the row's opening currency at the row's due date.
            var cambio = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, current.DivisaApertura, current.DataScadenza);
            if (dare)
            {
                current.DareVB = cambio.ControvaloreVB(current.Dare);
            }
            else
            {
                current.AvereVB = cambio.ControvaloreVB(current.Avere);
            }
        }

        /// <summary>
        /// With cancella true, it reports whether any Slave row exists, without asking. With
        /// cancella false, it returns true when there are none; otherwise it asks the user whether
        /// to continue and returns true only on Yes.
        /// </summary>
        private bool CheckChiusureCollegate(bool cancella)
        {
            if (cancella)
            {
                if (Entity.RigheScadenze.Slave.Count != 0)
                {
                    return true;
                }
                return false;
            }
            if (Entity.RigheScadenze.Slave.Count != 0)
            {
                if (ClientCommand.ShowUserMessage(new TextItem("La rata di apertura ha delle scadenze collegate: possono presentarsi incongruenze. Continuare?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        private void AggiornaTotali()
        {
            Entity.TotaleApertura = Entity.RigheScadenze.Master.Sum(a => a.Dare) - Entity.RigheScadenze.Master.Sum(a => a.Avere);
            // Scostamento is the amount still to be spread; for example, TotaleScadenza 1000 and
            // TotaleApertura 600 give 400. A negative value means the installments exceed the
            // original balance.
            Entity.Scostamento = Entity.TotaleScadenza - Entity.TotaleApertura;
        }

        private void Confirm()
        {
            var result = mServerCommand.ExecuteAction(SystemActions.Confirm, Entity);
            Entity.Result = result;
        }
        private void Scadenze_BancheCliFor_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits banks to those linked to the entry's anagrafica; no table name is given for
            // the field.
            arg.Filters.Add(new DataParameter("IdAnagrafica", FieldNames.IdAnagrafica, null, DataType.Decimal, Operator.Equal, Entity.IdAnagrafica));
        }

        private void Scadenze_BancheCliFor_BrowserStart(BrowserStartArg obj)
        {
            // TipoAnagrafica is compared as an int. Supplier entries use the supplier bank view,
            // and all others use the customer bank view.
            if (Entity.TipoAnagrafica == (int)TipoAnagrafica.Fornitore)
            {
                Scadenze_IdBancaCliFor.ViewName = "BancheFornitoriLinked";
            }
            else
            {
                Scadenze_IdBancaCliFor.ViewName = "BancheClientiLinked";
            }
        }
        #endregion
    }
}
