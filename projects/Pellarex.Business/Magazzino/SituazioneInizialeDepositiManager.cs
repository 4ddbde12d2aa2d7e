/*
 * Handles the parameters of the initial deposit situation report, on top of
 * CategorieArticoliRptManager. OnInit creates a report command. Whenever Esercizio changes, its
 * AlbeTor is used to fetch that year, the year is stored in the entity, and then the
 * warehouse-update warning is checked again. The same warning also runs after every load.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    public class SituazioneInizialeDepositiManager : CategorieArticoliRptManager
    {
        #region Protected

        /// <summary>
        /// Created in OnInit after base.OnInit. The Esercizio change handler needs its AlbeTor.
        /// </summary>
        protected ReportCommand mServerCommand = null;

        #endregion

        #region Properties

        public SituazioneInizialeDepositiEntity Entity { get { return mEntity as SituazioneInizialeDepositiEntity; } }
        public CodeControlDescriptor Codice { get; protected set; }

        #endregion

        #region Methods

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "AnagraficaArticoli";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            CheckMagazzinoDaAggiornare();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Esercizio")
            {
                // The year is looked up by the code the user chose, not by a date. The warning
                // check comes after SetEsercizio, so it sees the entity as updated for that year.
                Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.Esercizio);

                Entity.SetEsercizio(esercizio);

                CheckMagazzinoDaAggiornare();
            }
        }

        #region Private

        /// <summary>
        /// Warns the client only when MagazzinoDaAggiornare is true.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messageList = new MessageList();

                messageList.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Warning));

                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
            }
        }

        #endregion

        #endregion

        #region Ctor

        public SituazioneInizialeDepositiManager()
            : base()
        {
        }

        #endregion
    }
}
