/*
 * Manages the parameter form for the item availability report. On load and on edits, it locks
 * grouping by deposit when a single deposit is chosen and locks the expected delivery date when
 * estimated availability is always excluded. A new registration date loads the matching fiscal
 * year and warns if the warehouse has not been updated. mServerCommand, created in OnInit, serves
 * the fiscal year lookup.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Magazzino
{
    public class DisponibilitaArticoliManager : CategorieArticoliRptManager
    {
        protected ReportCommand mServerCommand;

        public DisponibilitaArticoliManager()
        {
            
        }

        public DisponibileEntity Entity => mEntity as DisponibileEntity;

        public ControlDescriptor RaggruppaPerDeposito { get; protected set; }
        public CodeControlDescriptor CodDep { get; protected set; }
        public ControlDescriptor DataPresuntaConsegna { get; protected set; }        
        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            CodDep.ViewName = "Depositi";
            Codice.ViewName = "AnagraficaArticoli";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            
            AbilitaControlliDeposito();
            AbilitaControlliPresDisponibile();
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
                case "EscludiDisponibilitaPresunta":
                    AbilitaControlliPresDisponibile();
                    break;
                case "DataRegistrazione":
                    // The fiscal year is looked up from the new registration date and stored on
                    // the entity before the stale-warehouse warning is checked again.
                    esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
                    Entity.SetEsercizio(esercizio);
                    CheckMagazzinoDaAggiornare();
                    break;
            }
        }

        #region Metodi

        private void AbilitaControlliDeposito()
        {
            // With no deposit chosen (null, empty or whitespace), grouping by deposit stays
            // editable. Choosing a deposit locks the option and resets it to false.
            if(String.IsNullOrWhiteSpace(Entity.Deposito))
            {
                RaggruppaPerDeposito.IsReadOnly = false;                
            }
            else
            {
                RaggruppaPerDeposito.IsReadOnly = true;
                Entity.RaggruppaPerDeposito = false;
            }
        }

        private void AbilitaControlliPresDisponibile()
        {
            // Only the EscludiSempre setting locks the expected delivery date; every other value
            // leaves it editable.
            if(Entity.EscludiDisponibilitaPresunta != Enum.TipoDisponibile.EscludiSempre)
            {
                DataPresuntaConsegna.IsReadOnly = false;
            }
            else
            {
                DataPresuntaConsegna.IsReadOnly = true;
            }
        }

        private void CheckMagazzinoDaAggiornare()
        {
            // Shown on load and after each registration date change, but only while the entity's
            // flag is set.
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
