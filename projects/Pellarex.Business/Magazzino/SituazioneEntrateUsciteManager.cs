/*
 * Report filter for stock inflows and outflows over a registration-date range. It looks up the
 * fiscal year at each end of the range and warns the user when stock is not up to date or when the
 * range spans two fiscal years. The two warnings appear on load and again on every change to
 * either date, stock first, each in its own message box. On a date change, both checks run after
 * SetEsercizio has stored the two fiscal years.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Inflow and outflow report filter over a registration-date range.
    /// </summary>
    public class SituazioneEntrateUsciteManager : CategorieArticoliRptManager
    {
        protected ReportCommand mServerCommand;

        public SituazioneEntrateUsciteEntity Entity => mEntity as SituazioneEntrateUsciteEntity;
        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            // The command is created once and its AlbeTor is reused for every fiscal-year lookup
            // in OnDataChanged, so OnInit must run before any date change.
            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "AnagraficaArticoli";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // On load, no fiscal year is looked up, so both checks read the entity's flags as
            // loaded.
            CheckMagazzinoDaAggiornare();
            CheckDateCavalloEsercizio();

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            Esercizio esercizioDa = null;
            Esercizio esercizioA = null;

            switch (e.Property)
            {
                case "DataRegistrazioneDa":
                case "DataRegistrazioneA":

                    // A change to either end recomputes both fiscal years. Both warnings can then
                    // appear one after the other.
                    esercizioDa = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazioneDa);
                    esercizioA = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazioneA);
                    // SetEsercizio takes the start year first and the end year second.
                    Entity.SetEsercizio(esercizioDa, esercizioA);
                    CheckMagazzinoDaAggiornare();
                    CheckDateCavalloEsercizio();
                    break;
            }
        }

        #region Metodi

        private void CheckMagazzinoDaAggiornare()
        {
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messaggi = new MessageList();
                messaggi.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
            }
        }

        /// <summary>
        /// A range spanning two fiscal years only produces a warning and does not block the report.
        /// </summary>
        private void CheckDateCavalloEsercizio()
        {
            if (Entity.DateCavalloEsercizio)
            {
                MessageList messaggi = new MessageList();
                // Although the message type is Error, it is only shown to the user, so the changed
                // date stays in place.
                messaggi.Add(new MessageItem("Date a cavallo di due esercizi", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
            }
        }

        #endregion
    }
}
