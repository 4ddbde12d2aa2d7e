/*
 * Handles the parameters of an article movement report, built on CategorieArticoliRptManager,
 * whose init, load and change handling run first. OnInit creates a report command, and its AlbeTor
 * is later used to resolve the fiscal year from the starting registration date. After each load,
 * and after each re-resolution, the user is warned if the entity says the warehouse still needs
 * updating.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
	public class SchedaMovimentiArticoloManager : CategorieArticoliRptManager
    {
        #region Protected
        protected ReportCommand mServerCommand = null;
		#endregion
		#region Properties

		public SchedaMovimentiArticoloEntity Entity {get {return mEntity as SchedaMovimentiArticoloEntity;}}
		public CodeControlDescriptor Codice {get; protected set;}

		#endregion

		#region Ctor

		public SchedaMovimentiArticoloManager()
			: base()
		{
		}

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

            if (e.Property == "DataRegistrazioneDa")
            {
                // The year is resolved from the day before DataRegistrazioneDa, so a start on the
                // first day of a year can resolve to the previous year. A null start date falls
                // back to the user's application date.
                DateTime dataApplicazione = DBHelper.IsNullDate(Entity.DataRegistrazioneDa) ? UserContext.Current.DataApplicazione : Entity.DataRegistrazioneDa.AddDays(-1);

                Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, dataApplicazione);

                Entity.SetEsercizio(esercizio);

                // The warning is re-checked after SetEsercizio, so it reads the entity as updated
                // for the new year.
                CheckMagazzinoDaAggiornare();
            }
        }
        #region Private

        /// <summary>
        /// Shows a warning box to the client only when MagazzinoDaAggiornare is true. Otherwise it
        /// does nothing.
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
    }
}
