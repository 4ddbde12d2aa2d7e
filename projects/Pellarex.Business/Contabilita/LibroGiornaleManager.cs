/*
 * Drives the screen that prints the Libro Giornale, on top of the shared stamped-register
 * behaviour of RegistriBollatiBaseManager. It takes the register data for the chosen year and
 * period from the server command that the base class creates. It locks or unlocks controls as the
 * row range, processing type and licence change. Before Export or Preview it asks the user to
 * confirm a definitive print, and any warning it returns stops the action. Which actions are
 * allowed depends on the processing type and on whether conservazione sostitutiva is enabled on
 * the entity.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public class LibroGiornaleManager : RegistriBollatiBaseManager
    {
        /// <summary>
        /// Casts the shared mEntity to the Libro Giornale type; the "as" cast gives null if the
        /// loaded entity is of another type.
        /// </summary>
        public LibroGiornaleEntity Entity => mEntity as LibroGiornaleEntity;

        public ControlDescriptor TotaliParziali { get; protected set; }
        public ComboControlDescriptor Periodo { get; protected set; }
        public ControlDescriptor StampaVerticale { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            // Runs after base.OnInit, so the ConservazioneSostitutiva control already exists. It
            // stays read-only unless the licence enables that module.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Period 0 is hidden from the combo; the base manager also ignores Periodo changes to
            // 0.
            Periodo.HiddenValues.Add(0);
            AbilitaTotaliParziali();
            // StampaVerticale is reset to false on every load, whatever value was loaded.
            Entity.StampaVerticale = false;
        }

        public override void ImpostaRegistriBollati() => Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiLibroGiornale(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo));

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(Entity.DallaRiga):
                case nameof(Entity.AllaRiga):
                    AbilitaTotaliParziali();
                    break;
                case nameof(Entity.TipoElaborazione):
                    Entity.StampaTotaleGenerale = Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva;
                    break;
                case nameof(Entity.NumberOfPages):
                    if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
                    {
                        // The last printed page comes from the first page and the page count, for
                        // example first page 10 with 5 pages gives 10 - 1 + 5 = 14.
                        Int32 paginaFinaleLG = Entity.NumeroPaginaIniziale - 1 + Entity.NumberOfPages;
                        AlbeTorContabilita.GetRegistriBollatiLibroGiornale(mServerCommand.AlbeTor, Entity.Anno, Entity.Periodo, paginaFinaleLG);
                    }
                    break;
                default:
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Export":
                case "Preview":
                    // For these actions CheckDati's list is returned directly and
                    // base.OnBeforeAction is not called.
                    return CheckDati();
                case "PreviewNew":
                    // Locks the conservation option before a PreviewNew, so it cannot be changed
                    // from then on.
                    ConservazioneSostitutiva.IsReadOnly = true;
                    return base.OnBeforeAction(action);
                default:
                    return base.OnBeforeAction(action);
            }
        }

        protected override Boolean OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviewNew":
                    // PreviewNew and Conservation exclude each other: one is allowed exactly when
                    // AbilitaConservazioneSostitutiva is false, the other when it is true.
                    return !Entity.AbilitaConservazioneSostitutiva;
                case "Conservation":
                    return Entity.AbilitaConservazioneSostitutiva;
                case "Export":
                    // Export is blocked for a definitive print.
                    return Entity.TipoElaborazione != TipoElaborazioneBollati.Definitiva;
                default:
                    return base.OnAllowAction(action);
            }
        }
        private void AbilitaTotaliParziali()
        {
            // Partial totals only make sense with a row range. With both DallaRiga and AllaRiga at
            // 0 the option is locked and cleared, so a stale true value cannot stay on the entity.
            if (Entity.DallaRiga != 0 || Entity.AllaRiga != 0)
            {
                TotaliParziali.IsReadOnly = false;
            }
            else
            {
                TotaliParziali.IsReadOnly = true;
                Entity.TotaliParziali = false;
            }
        }

        private MessageList CheckDati()
        {
            MessageList lMessages = new MessageList();
            // Only a definitive print is checked; for any other type the list comes back empty and
            // the action goes on.
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                // If the previous period was not printed definitively, the user must first confirm
                // going ahead. Answering No adds a warning and skips the header check.
                if (Entity.RegistriBollatiEDI.LibroGiornaleStampatoPrecedente == false)
                {
                    UserMessageResult result = ClientCommand.ShowUserMessage(new TextItem("Il Libro Giornale del periodo precedente non è stato ancora stampato in definitivo. Effettuare comunque la stampa?", -1), UserMessageButton.YesNo);

                    if (result == UserMessageResult.No)
                    {
                        lMessages.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
                    }
                    else 
                    {
                        // A missing register header needs a second confirmation. Answering Yes
                        // adds nothing, so the print goes ahead without the reminder below.
                        if (Entity.IntestaBollato == false)
                        {
                            result = ClientCommand.ShowUserMessage(new TextItem("Non è stata abilitata l'intestazione del bollato. Effettuare comunque la stampa?", -1), UserMessageButton.YesNo);
                            if (result == UserMessageResult.No)
                                lMessages.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));

                        }
                        else if (lMessages.IsEmpty)
                        {
                            // Reminds the user that the page count is updated only if the paper
                            // print is started from the preview.
                            ClientCommand.ShowUserMessage(new TextItem("Il periodo verrà reso definitivo. Si ricorda di procedere alla stampa su carta premendo il pulsante Stampa dall'anteprima dei dati. In caso contrario non verrà aggiornato il numero di pagine stampate", -1));
                        }
                    }
                }
                else
                {
                    // The previous period is already final, so only the header check and the
                    // reminder are left, as in the branch above.
                    if (Entity.IntestaBollato == false)
                    {
                        UserMessageResult result = ClientCommand.ShowUserMessage(new TextItem("Non è stata abilitata l'intestazione del bollato. Effettuare comunque la stampa?", -1), UserMessageButton.YesNo);
                        if (result == UserMessageResult.No)
                            lMessages.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));

                    }
                    else if (lMessages.IsEmpty)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Il periodo verrà reso definitivo. Si ricorda di procedere alla stampa su carta premendo il pulsante Stampa dall'anteprima dei dati. In caso contrario non verrà aggiornato il numero di pagine stampate", -1));
                    }
                }
            }

            return lMessages;
        }
    }
}
