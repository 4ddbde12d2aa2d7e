using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Manager della scheda di gestione dei modelli di invio mail, eredita dalla classe di base UIManagerBase.
    /// </summary>
    public class ModelliInvioMailManager : UIManagerBase
    {
        #region Members

        /// <summary>
        /// Dichiaro un field di tipo CardCommand che verrà valorizzato all'interno del metodo "Create" passato ad un metodo del servizio di comanda.
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion Members

        #region Properties

        /// <summary>
        /// Recupera l'istanza del Master, nel caso in cui ne esista uno
        /// </summary>
        public ModelliInvioMailEntity Entity
        {
            get
            {
                // The cast throws if the card is bound to an entity that is not a
                // ModelliInvioMailEntity.
                return (ModelliInvioMailEntity)this.mEntity;
            }
        }
        /// <summary>
        /// Recupera l'istanza dell'Item
        /// </summary>
        public CodeControlDescriptor ItemName { get; protected set; }

        /// <summary>
        /// Recupera l'oggetto di tipo Grid
        /// </summary>
        public GridControlDescriptor RigheInvioMail { get; protected set; }

        public CodeControlDescriptor RigheInvioMail_TipoRiferimento { get; protected set; }

        public CodeControlDescriptor UtenteLogin { get; protected set; }

        /// <summary>
        /// Stays read-only when the document management module is not licensed (see OnInit), so
        /// archive attachments can only be shown, not added or removed.
        /// </summary>
        public ListBoxControlDescriptor AllegatiDMS { get; protected set; }

        /// <summary>
        /// Editable only while at least one recipient row targets the customer billing or shipping
        /// address; SetFlagUsaMailAnagrafica keeps it in step with the rows.
        /// </summary>
        public ControlDescriptor UsaMailAnagrafica { get; protected set; }
        #endregion Properties

        #region Evento OnInit
        public override void OnInit()
        {
            //Creo il metodo del servizio passando la funzione di Create ad esso (parametro action) 
            //per invocarla successivamente nel Server.
            mServerCommand = CreateCommand<CardCommand>();

            // Report
            ItemName.ViewName = "ItemNameReport";
            // The filter applies only while a new template is being inserted; existing templates
            // browse without it.
            ItemName.BrowserFilter = ItemName_BrowserFilter;

            // Utente login
            UtenteLogin.ViewName = "UtentiLogin";

            // Permette di attivare se necessario le nuove funzionalità
            AllegatiDMS.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale);
        }
        #endregion Evento OnInit

        #region Evento OnDataLoaded
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Associa l'evento per il post del |current| della griglia
            RigheInvioMail.CurrentPositionChanged = RigheInvioMail_CurrentPositionChanged;

            // Associa un evento alla delete
            RigheInvioMail.AfterDelete += RigheInvio_AfterDelete;
            RigheInvioMail.BeforeDelete += RigheInvio_BeforeDelete;

            // Riferimento
            RigheInvioMail_TipoRiferimento.ViewName = "TipiRiferimenti";

            // Se non così attivo mostro un messaggio all'utente
            if (!Entity.ServizioMailAttivo)
            {
                // The warning is informational only; loading goes on and the template can still be
                // edited.
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Il Servizio di invio mail non è correttamente configurato o attivo, le mail non verranno inviate.", -1, MessageType.Warning));

                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
            }

            // Imposta il flag del NoReadOnly per l'utilizzo della mail anagrafica
            SetFlagUsaMailAnagrafica();
        }
        #endregion Evento OnDataloaded

        #region Evento IOnBeforeAction
        /// <summary>
        /// On Save the file attachments are read here, so access errors end up in the returned
        /// message list instead of being thrown.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();

            base.OnBeforeAction(action);

            // Verifica se sto salvando altrimenti esco
            if (action == "Save")
            {
                // Loads only attachments that have a path but no binary content yet; a file locked
                // by another process adds an error and leaves its binary null.
                CheckAllegatiFisici(ref messageList);
            }

            return messageList;
        }
        #endregion Evento IOnBeforeAction

        #region Evento OnAction
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            
            switch (action)
            {
                case "SelezionaAllegatiDMS":
                    // Documents already attached with the same IDDoc are skipped, so each archive
                    // document appears once. The name is name, dot and lowercased extension, e.g.
                    // "Report" and "PDF" give "Report.pdf".
                    List<DMSDocInfo> docs = this.ClientCommand.ShowDMSDocumentPicker();

                    foreach (DMSDocInfo doc in docs)
                    {
                        if (!Entity.RigheAllegatiDMS.Any(a => a.IDDoc == doc.IDDoc))
                        {
                            Entity.RigheAllegatiDMS.Add(new InvioMailTemplateAllegatoDMS() { IDDoc = doc.IDDoc, Name = doc.Name + "." + doc.FileExtension.ToLower(), Size = doc.Size });
                        }
                    }
                    break;
                case "DeselezionaAllegatiDMS":
                    // Removes the document currently selected in the list box.
                    Entity.RigheAllegatiDMS.Remove((InvioMailTemplateAllegatoDMS)AllegatiDMS.CurrentItem);
                    break;
            }
        }
        #endregion Evento OnAction

        #region Evento OnDataChanged
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // A new path makes the cached content stale; clearing it makes CheckAllegatiFisici
                // read the file again from the new path on the next save.
                case "Allegato1":
                    Entity.BinaryAllegato1 = null;
                    break;
                case "Allegato2":
                    Entity.BinaryAllegato2 = null;
                    break;
                case "Allegato3":
                    Entity.BinaryAllegato3 = null;
                    break;
                case "Allegato4":
                    Entity.BinaryAllegato4 = null;
                    break;
            }
        }
        #endregion E;ento OnDataChanged

        #region Evento OnDataSlaveChanged
        /// <summary>
        /// Sfrutto l'evento per aggiornare il flag della mail anagrafica e la descrizione del riferimento delle righe di invio.
        /// </summary>
        /// <param name="e">Evento in cui risiedono la proprietà modificata e la riga corrente</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            RigaInvioMail rigaInvio;

            // Dalle impostazioni si torna solo due possibili valori
            switch (e.Property)
            {
                // A row's address type decides whether the customer mail option can be used, so
                // the flag is recomputed on every change.
                case "TipoIndirizzo":
                    SetFlagUsaMailAnagrafica();
                    break;

                case "TipoRiferimento":

                    // Controllo se sono in una riga
                    rigaInvio = e.CurrentItem as RigaInvioMail;

                    // Imposto o azzero la descrizione
                    if (rigaInvio != null)
                    {
                        // The description comes from the last browser result, so it matches only
                        // when the reference code was just picked from the TipiRiferimenti
                        // browser; an empty code clears the description.
                        if (!string.IsNullOrWhiteSpace(rigaInvio.TipoRiferimento))
                        {
                            rigaInvio.DescrizioneRiferimento = RigheInvioMail_TipoRiferimento.LastBrowserResult.Description;
                        }
                        else
                        {
                            rigaInvio.DescrizioneRiferimento = string.Empty;
                        }
                    }
                    break;
            }
        }

        #endregion Evento OnDataSlaveChanged
        #region Eventi delle collection
        /// <summary>
        /// Returns null when the file cannot be read because of an IOException and adds an error to
        /// messageList. With esito false the message is also shown at once; with esito true showing
        /// it is left to the caller. The type check is exact, so subclasses such as
        /// FileNotFoundException are not handled here and propagate.
        /// </summary>
        private BinaryResultEntity CreaBinaryResult(string nomeFile, ref MessageList messageList, bool esito)
        {
            BinaryResultEntity br = null;

            try
            {
                br = new BinaryResultEntity(nomeFile);
            }
            catch (Exception ex)
            {
                // Verifica se riguarda l'accesso al file
                if (ex.GetType() == typeof(System.IO.IOException))
                {
                    messageList.Add(new MessageItem("Impossibile accedere al file {0} perché è in uso da un altro processo", -1, MessageType.Error, new string[] { nomeFile }));

                    // Verifica se non è arrivato dal salvataggio
                    if (!esito)
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                    }
                }
                else
                {
                    throw ex;
                }
            }

            return br;
        }
        #endregion eventi collection

        #region Metodi Generici/Locali

        /// <summary>
        /// Verifica se i file fisici sono stati estrapolati
        /// </summary>
        /// <param name="message">Lista dei messaggi da restituire</param>
        private void CheckAllegatiFisici(ref MessageList message)
        {
            // Allegato 1 se pieno
            if (!string.IsNullOrWhiteSpace(Entity.Allegato1) && Entity.BinaryAllegato1 == null)
            {
                // The same rule applies to all four slots: a path is needed, and content already
                // loaded is not read again.
                Entity.BinaryAllegato1 = this.CreaBinaryResult(Entity.Allegato1, ref message, true);
            }

            // Allegato 2 se pieno
            if (!string.IsNullOrWhiteSpace(Entity.Allegato2) && Entity.BinaryAllegato2 == null)
            {
                Entity.BinaryAllegato2 = this.CreaBinaryResult(Entity.Allegato2, ref message, true);
            }

            // Allegato 3 se pieno
            if (!string.IsNullOrWhiteSpace(Entity.Allegato3) && Entity.BinaryAllegato3 == null)
            {
                Entity.BinaryAllegato3 = this.CreaBinaryResult(Entity.Allegato3, ref message, true);
            }

            // Allegato 4 se pieno
            if (!string.IsNullOrWhiteSpace(Entity.Allegato4) && Entity.BinaryAllegato4 == null)
            {
                Entity.BinaryAllegato4 = this.CreaBinaryResult(Entity.Allegato4, ref message, true);
            }
        }

        /// <summary>
        /// Imposta il flag per la disabilitazione dell'anagrafica cliente
        /// </summary>
        private void SetFlagUsaMailAnagrafica()
        {
            // Verifico se ho righe
            if (Entity.RigheInvioMail.Count > 0)
            {
                // Stops at the first customer billing or shipping row, leaving the control
                // editable. If no row matches, the last iteration leaves it read-only.
                foreach (RigaInvioMail riga in Entity.RigheInvioMail)
                {
                    // Se sono quei due tipi attivo se no lascio spento
                    if ((riga.TipoIndirizzo == TipoIndirizzoMail.ClienteFatturazione) ||
                        (riga.TipoIndirizzo == TipoIndirizzoMail.ClienteSpedizione))
                    {
                        UsaMailAnagrafica.IsReadOnly = false;
                        break;
                    }
                    else
                    {
                        UsaMailAnagrafica.IsReadOnly = true;
                    }
                }

                // Se disattivato spengo
                if (UsaMailAnagrafica.IsReadOnly)
                {
                    // While the control is locked the flag is forced off, so the entity never
                    // keeps using the customer mail with no row that could supply it.
                    Entity.UsaMailAnagrafica = false;
                }
            }
            else
            {
                // Forzo a spento altrimenti è rimasto attivo
                Entity.UsaMailAnagrafica = false;
                // With no rows there is nothing to compare, so the flag is cleared and the control
                // locked explicitly.
                UsaMailAnagrafica.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Imposta un filtro per il browser della gestione di un item name di tipo report in fase di inserimento
        /// </summary>
        /// <param name="arg">Argomento del filtro del browser</param>
        private void ItemName_BrowserFilter(BrowserFilterArg arg)
        {
            // Non devo ottenere tutti gli item name quindi metto il filtro sulla istanza di tipo report perché non so il tipo scelto
            // a monte prima
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                // Only items whose IsRoot is false in ViewMenuOptionMailTemplate are offered.
                arg.Filters.Add(new DataParameter("IsRoot", "IsRoot", "ViewMenuOptionMailTemplate", DataType.Boolean, Operator.Equal, false));
            }
        }

        #endregion Metodi Generici/Locali

        #region Eventi Griglia

        /// <summary>
        /// Evento valorizzato all'interno del caricamento della scheda, viene chiamato ogni qualvolta viene cambiata la riga in cui ci si trova all'interno
        /// della slave della griglia contenente le righe di invio mail. Infatti il |currentpositionchanged|, come da DOC, rappresenta questo evento.
        /// </summary>
        /// <param name="arg">ARGomento dell'evento "currentpositionchanged" che sappiamo essere di tipo "CurrentPositionArg"</param>
        private void RigheInvioMail_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Verifico se sono in un tipo riferimento che supporta le registrazioni
            RigaInvioMail rig = arg.CurrentItem as RigaInvioMail;

            // Only customer billing and shipping rows can carry a reference type; every other
            // address type locks the column for the current row.
            switch (rig.TipoIndirizzo)
            {
                // Fatturazione
                case TipoIndirizzoMail.ClienteFatturazione:
                case TipoIndirizzoMail.ClienteSpedizione:
                    this.RigheInvioMail_TipoRiferimento.IsReadOnly = false;
                    break;

                default:
                    this.RigheInvioMail_TipoRiferimento.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Associa l'evento di prima di cancellare una riga all'interno della griglia
        /// </summary>
        /// <param name="arg">Argomento dell'evento</param>
        private void RigheInvio_BeforeDelete(BeforeDeleteArg arg)
        {
        }

        /// <summary>
        /// Evento chiamato dopo che l'elemento è stato cancellato
        /// </summary>
        /// <param name="arg">Argomento dell'evento</param>
        private void RigheInvio_AfterDelete(AfterDeleteArg arg)
        {
            // The deleted row may have been the only customer-address row, so the flag and its
            // lock are recomputed.
            SetFlagUsaMailAnagrafica();
        }

        #endregion Eventi Griglia

    }
}
