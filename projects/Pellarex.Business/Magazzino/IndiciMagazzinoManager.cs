/*
 * Manages the parameter form for the warehouse indices report. Grouping by deposit is editable
 * only while no deposit is chosen, and a new registration date loads the matching fiscal year and
 * checks the stale-warehouse warning again. The report command created in OnInit serves the fiscal
 * year lookup.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Magazzino
{
    public class IndiciMagazzinoManager : CategorieArticoliRptManager
    {
        protected ReportCommand mServerCommand;

        public IndiciMagazzinoEntity Entity => mEntity as IndiciMagazzinoEntity;

        public IndiciMagazzinoManager()
        {

        }

        public ControlDescriptor RaggruppaPerDeposito { get; protected set; }
        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "AnagraficaArticoli";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            AbilitaControlliDeposito();
            CheckMagazzinoDaAggiornare();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            Esercizio esercizio = null;

            switch (e.Property)
            {
                case "Deposito":
                    AbilitaControlliDeposito();
                    break;
                case "DataRegistrazione":
                    // The fiscal year for the new date is stored on the entity before the warning
                    // check, which also runs on load.
                    esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
                    Entity.SetEsercizio(esercizio);
                    CheckMagazzinoDaAggiornare();
                    break;
            }
        }

        #region Metodi

        private void AbilitaControlliDeposito()
        {
            // Choosing a deposit only locks grouping by deposit. Its current value is left as is,
            // whereas the availability report form resets it.
            if (String.IsNullOrWhiteSpace(Entity.Deposito))
            {
                RaggruppaPerDeposito.IsReadOnly = false;
            }
            else
            {
                RaggruppaPerDeposito.IsReadOnly = true;
            }
        }

        private void CheckMagazzinoDaAggiornare()
        {
            // The warning appears only while the entity reports that the warehouse has not yet
            // been updated.
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messaggi = new MessageList();
                messaggi.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
            }
        }

        #endregion
    }
}
