/*
 * Manages the loader card. It decides whether the ID field is editable after an insert and
 * validates the tax code and VAT number when the entry is Italian. A country change looks the
 * country up through the server command and stores it on the entity. For an Italian country it
 * then runs both checks. Errors go into a MessageList and are shown together in one message. A
 * change to the tax code or VAT number alone checks only that field, and only when the stored
 * country is Italian.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaCaricatoriManager : UIManagerBase
    {
        public AnagraficaCaricatoriEntity Entity { get { return (AnagraficaCaricatoriEntity)mEntity; } }

        public ControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Created in OnInit. It supplies AlbeTor for the country lookup, so a country change needs
        /// OnInit to have run first.
        /// </summary>
        protected CardCommand mServerCommand;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // After an insert, the ID is editable only when the entity flags manual IDs.
            if (action == "Insert")
            {
                IdAnagrafica.IsReadOnly = !Entity.IdAnagraficaManuale;
            }

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Changes to any other property return without validation.
            switch (e.Property)
            {
                case "Nazione":
                    OnDataChanged_Nazione();
                    break;

                case "PartitaIva":
                    ChangePartitaIva();
                    break;

                case "CodiceFiscale":
                    // The tax code is upper-cased before the check, so the check runs on the
                    // upper-case value.
                    Entity.CodiceFiscale = Entity.CodiceFiscale.ToUpper();
                    ChangeCodiceFiscale();
                    break;

                default:
                    return;

            }
        }

        void OnDataChanged_Nazione()
        {
            var nazione = AlbeTorCommon.GetNazione(mServerCommand.AlbeTor, Entity.Nazione);

            Entity.SetNazione(nazione);

            // The Italy test reads NazioneEDI after SetNazione has stored the looked-up country.
            if (Entity.NazioneEDI.TipoNazione == Pellarex.Enum.TipoNazione.Italia)
            {
                MessageList errorList = new MessageList();
                CheckCodiceFiscale(errorList);
                CheckPartitaIva(errorList);

                // Both checks share one list, so the tax code and VAT errors appear in a single
                // message.
                if (!errorList.IsEmpty)
                    ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), errorList);
            }
        }

        void ChangeCodiceFiscale()
        {
            if (Entity.NazioneEDI.TipoNazione == Pellarex.Enum.TipoNazione.Italia)
            {
                MessageList errorList = new MessageList();
                CheckCodiceFiscale(errorList);

                if (!errorList.IsEmpty)
                    ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), errorList);
            }
        }

        void CheckCodiceFiscale(MessageList errorList)
        {
            // Each error is tied to its field name so the message points at the field concerned.
            if (!UtilityGestionale.IsCodiceFiscaleOk(Entity.CodiceFiscale))
                errorList.Add(new MessageItem("Codice Fiscale errato", -1, "CodiceFiscale", MessageType.Error));
        }

        void ChangePartitaIva()
        {
            if (Entity.NazioneEDI.TipoNazione == Pellarex.Enum.TipoNazione.Italia)
            {
                MessageList errorList = new MessageList();
                CheckPartitaIva(errorList);

                if (!errorList.IsEmpty)
                    ClientCommand.ShowUserMessage(new TextItem("Errore: ", -1), errorList);
            }
        }

        void CheckPartitaIva(MessageList errorList)
        {
            if (!UtilityGestionale.IsPartitaIVAOk(Entity.PartitaIva))
                errorList.Add(new MessageItem("Partita Iva Errata", -1, "PartitaIva", MessageType.Error));
        }

    }


}
