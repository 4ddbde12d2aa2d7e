/*
 * Report manager for the non-inventoried articles list that warns the user when the entity's
 * MagazzinoDaAggiornare flag is set. The check runs after data loads and again whenever
 * DataCalcolo changes. A date change first recomputes the esercizio from the report command's
 * AlbeTor and the new date. That command is created in OnInit, so OnInit has to run before any
 * data change is handled.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ArticoliNonInventariatiManager : CategorieArticoliRptManager
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Riferimento all'entity concreta della lista non inventariati.
        /// </summary>
        public ArticoliNonInventariatiEntity Entity
        {
            get
            {
                // Hard cast: throws InvalidCastException when mEntity holds another type, where
                // the "as" form would give null.
                return (ArticoliNonInventariatiEntity)mEntity;
            }
        }

        public ArticoliNonInventariatiManager() : base() { }

        /// <summary>
        /// Descrittore del codice dell'articolo
        /// </summary>
        public CodeControlDescriptor Articolo { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Articolo.ViewName = "AnagraficaArticoli";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            CheckMagazzinoDaAggiornare();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only DataCalcolo changes get extra handling; the esercizio is updated before the
            // warning check runs.
            if (e.Property == "DataCalcolo")
            {
                var esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCalcolo);
                Entity.SetEsercizio(esercizio);

                CheckMagazzinoDaAggiornare();
            }
        }

        /// <summary>
        /// Shows the warning on every call while the flag is set, so the user can see it at load
        /// and again after each date change.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            if (Entity.MagazzinoDaAggiornare)
            {
                var messageList = new MessageList();
                messageList.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
            }
        }
    }
}
