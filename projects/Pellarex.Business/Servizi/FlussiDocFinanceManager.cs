/*
 * Drives a form that either exports data to DocFinance or imports accounting movements from it,
 * choosing the direction at load time from whether a client parameter was passed. The chosen
 * operation type sets a group of boolean flags on the entity and the read-only state of the
 * descriptors, recomputed by SetCheckAndReadOnly on load and whenever TipoOperazione changes,
 * while single flag changes adjust only the sections they affect. On "Execute" the form first runs
 * the server action "CheckDati", validates its results together with the entity locally, and only
 * then runs the server "Execute" action, reporting the outcome and optionally writing and opening
 * an import log.
 */
using System;
using System.IO;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Managerial per la gestione dell'interfaccia di Docfinance
    /// </summary>
    public class FlussiDocFinanceManager : UIManagerBase
    {
        /// <summary>
        /// Comandi lato Server
        /// </summary>
        protected ActionViewCommand mServerCommand;
        const string NOME_FILE_SCARTI = "Scarti.txt";
        /// <summary>
        /// Name of the log written under the user's temp folder when an import reports rejects;
        /// File.WriteAllLines overwrites any earlier file of that name.
        /// </summary>
        const string NOME_FILE_LOG = "Log.txt";

        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        public FlussiDocFinanceManager() : base() { }

        #endregion Costruttore

        #region Definizione campi

        #region BLOCCO ESPORTAZIONI DOCFINANCE


        #region Descrittori

        /// <summary>
        /// Informazioni Anagrafiche
        /// </summary>
        public CodeControlDescriptor InformazioniAnagrafiche { get; protected set; }
        /// <summary>
        /// Informazioni Scadenze Previsionali
        /// </summary>
        public CodeControlDescriptor ScadenzePrevisionali { get; protected set; }
        /// <summary>
        /// Descrittore per i parametri dell'importazione
        /// </summary>
        public CodeControlDescriptor Importazione { get; protected set; }
        /// <summary>
        /// Descrittore per i parametri dell'Esportazione
        /// </summary>
        public CodeControlDescriptor Esportazione { get; protected set; }
        /// <summary>
        /// Descrittore per il parametro Solo Valide
        /// </summary>
        public ControlDescriptor SoloValide { get; protected set; }

        #endregion Descrittori

        #endregion BLOCCO ESPORTAZIONI DOCFINANCE

        #endregion Definizione campi

        #region Proprietà

        /// <summary>
        /// Entità collegata
        /// </summary>
        public FlussiDocFinanceEntity Entity
        {
            get
            {
                // The as cast yields null when mEntity is of another type, so every member below
                // that dereferences Entity would then throw NullReferenceException.
                return mEntity as FlussiDocFinanceEntity;
            }
        }

        #endregion Proprietà

        #region Overrides

        /// <summary>
        /// OnInit
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // The single command created here serves both the "CheckDati" and "Execute" server
            // actions in OnAction and must exist before any action runs.
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();
        }

        /// <summary>
        /// OnDataLoaded
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // A non-null client parameter selects import; without one the form opens in export
            // mode, and the defaults for that mode are applied right after.
            if (ClientParam != null)
            {
                Entity.TipoOperazione = TipoOperazioneDocFinance.Importazione;
            }
            else
            {
                Entity.TipoOperazione = TipoOperazioneDocFinance.Esportazione;
            }
            SetCheckAndReadOnly(Entity.TipoOperazione);
        }

        /// <summary>
        /// Controllo sui campi
        /// </summary>
        /// <param name="tipoOperazione">Tipo operazione selezionato</param>
        private void SetCheckAndReadOnly(TipoOperazioneDocFinance tipoOperazione)
        {
            // Switching direction resets every option: in export all export flags turn on and
            // ImportaMovimenti turns off, in import the reverse, so earlier user choices are
            // discarded.
            Entity.PianoDeiConti = (tipoOperazione == TipoOperazioneDocFinance.Esportazione);
            Entity.AnagraficaClienti = (tipoOperazione == TipoOperazioneDocFinance.Esportazione);
            Entity.AnagraficaFornitori = (tipoOperazione == TipoOperazioneDocFinance.Esportazione);
            Entity.ScadenzeAperte = (tipoOperazione == TipoOperazioneDocFinance.Esportazione);
            Entity.ScadenzePrevisionali = (tipoOperazione == TipoOperazioneDocFinance.Esportazione);
            // Provisional deadlines can only be selected when the licence module is enabled;
            // otherwise the flag is forced false in both directions.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                Entity.ScadenzeProvvisorie = (tipoOperazione == TipoOperazioneDocFinance.Esportazione);
            }
            else
            {
                Entity.ScadenzeProvvisorie = false;
            }
            // Valide is true only when validity dates are enabled and the operation is an export.
            Entity.Valide = (Entity.AbilitaDateValidita && tipoOperazione == TipoOperazioneDocFinance.Esportazione);
            Entity.UltimeModifiche = (tipoOperazione == TipoOperazioneDocFinance.Esportazione);

            Entity.ImportaMovimenti = (tipoOperazione == TipoOperazioneDocFinance.Importazione);

            Esportazione.IsReadOnly = (tipoOperazione == TipoOperazioneDocFinance.Importazione);
            InformazioniAnagrafiche.IsReadOnly = (tipoOperazione == TipoOperazioneDocFinance.Importazione);
            // SoloValide stays locked whenever validity dates are disabled, whatever the
            // direction.
            SoloValide.IsReadOnly = (!Entity.AbilitaDateValidita || tipoOperazione == TipoOperazioneDocFinance.Importazione);


            // The import section is read-only in both directions, so ImportaMovimenti changes only
            // through the direction switch above.
            Importazione.IsReadOnly = true;
            ScadenzePrevisionali.IsReadOnly = (tipoOperazione == TipoOperazioneDocFinance.Importazione);
        }

        /// <summary>
        /// OnDataChanged
        /// </summary>
        /// <param name="e">evento di cambiamento dati</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Only the listed properties react; changes to any other property leave flags and
            // descriptors untouched.
            switch (e.Property)
            {
                case "TipoOperazione":
                    SetCheckAndReadOnly(Entity.TipoOperazione);
                    break;
                case "ScadenzeAperte":
                    // The registry section unlocks as soon as at least one of clients, suppliers
                    // or chart of accounts is selected, the same rule applied in the case below.
                    this.InformazioniAnagrafiche.IsReadOnly = !Entity.AnagraficaClienti && !Entity.AnagraficaFornitori && !Entity.PianoDeiConti;
                    // Because && binds tighter than ||, SoloValide is read-only when none of the
                    // three registry flags is set or when validity dates are disabled.
                    this.SoloValide.IsReadOnly = (!Entity.AnagraficaClienti && !Entity.AnagraficaFornitori && !Entity.PianoDeiConti || !Entity.AbilitaDateValidita);
                    this.ScadenzePrevisionali.IsReadOnly = !Entity.ScadenzeAperte;
                    // Clearing open deadlines also clears forecast and provisional deadlines, so
                    // they cannot stay selected without it.
                    if (Entity.ScadenzeAperte == false)
                    {
                        Entity.ScadenzePrevisionali = false;
                        Entity.ScadenzeProvvisorie = false;
                    }
                    //Inizializzo l'esportazione parziale a non parziale
                    Entity.EsportazioneParziale = false;
                    break;
                case "PianoDeiConti":
                case "AnagraficaClienti":
                case "AnagraficaFornitori":
                    this.InformazioniAnagrafiche.IsReadOnly = !Entity.AnagraficaClienti && !Entity.AnagraficaFornitori && !Entity.PianoDeiConti;
                    this.SoloValide.IsReadOnly = (!Entity.AnagraficaClienti && !Entity.AnagraficaFornitori && !Entity.PianoDeiConti || !Entity.AbilitaDateValidita);
                    // Once no registry flag remains, the two options that only apply to registries
                    // are cleared as well.
                    if (this.InformazioniAnagrafiche.IsReadOnly)
                    {
                        Entity.UltimeModifiche = false;
                        Entity.Valide = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Gestione eventi generici
        /// </summary>
        /// <param name="action">Azione da gestire</param>
        protected override void OnAction(string action)
        {
            // Only the "Execute" action is handled; any other action name does nothing.
            if (action == "Execute")
            {
                // The server check runs first; a null result ends the action with no message.
                ResultEntity check = this.mServerCommand.ExecuteAction("CheckDati", Entity);
                if (check != null)
                {
                    MessageList messageList = new MessageList();
                    // Missing DocFinance parameters stop the action with a single message before
                    // any other check is reported.
                    if (check.Data.Get<bool>("CheckFailed"))
                    {
                        messageList.Add(new MessageItem("Compilare i parametri DocFinance nella sezione Flussi-Tesoreria dei Parametri Azienda", -1));
                        if (messageList.Count != 0)
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            return;
                        }
                    }
                    // An empty or missing import file also stops the action at once.
                    if (check.Data.Get<bool>("FileImportVuoto"))
                    {
                        messageList.Add(new MessageItem("Il File che si sta tentando di importare è vuoto o non esiste al percorso indicato nei parametri azienda.", -1));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                        return;
                    }
                    // CheckDati may show its own dialogs and message list; the server "Execute"
                    // action runs only when it returns true.
                    if (CheckDati(check))
                    {
                        // The result of "Execute" replaces the check result; for an export it is
                        // not inspected.
                        check = this.mServerCommand.ExecuteAction("Execute", Entity);
                        if (Entity.TipoOperazione == TipoOperazioneDocFinance.Esportazione)
                        {
                            this.ClientCommand.ShowUserMessage(new TextItem("Esportazione completata", -1));
                        }
                        else
                        {
                            if (check != null)
                            {
                                // When the server produced a log, a Yes answer writes the
                                // ContenutoLog lines as UTF-8 to the temp folder and opens the
                                // file with its default program; a No answer ends without further
                                // messages.
                                if (check.Data.Get<bool>("GeneratoFileLog"))
                                {
                                    if (this.ClientCommand.ShowUserMessage(new TextItem("Importazione completata con scarti. Si vuole aprire il log?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                                    {
                                        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), NOME_FILE_LOG);
                                        System.IO.File.WriteAllLines(path, check.Data.Get<string[]>("ContenutoLog"), System.Text.Encoding.UTF8);
                                        System.Diagnostics.Process.Start(path);
                                        return;
                                    }
                                }
                                else
                                {
                                    this.ClientCommand.ShowUserMessage(new TextItem("Importazione completata", -1));
                                    return;
                                }
                            }
                            else
                            {
                                // A null result from the import is reported as completed with
                                // rejects.
                                this.ClientCommand.ShowUserMessage(new TextItem("Importazione completata con scarti", -1));
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Collects every problem into one list so the user sees them together, then shows the list
        /// and returns false; for example an export with all flags off and an empty CodAzienda
        /// yields at least two messages.
        /// </summary>
        bool CheckDati(ResultEntity result)
        {
            MessageList messageList = new MessageList();
            // Only these five flags count as a selection; forecast or provisional deadlines alone
            // do not satisfy the check.
            if (Entity.AnagraficaClienti == false && Entity.AnagraficaFornitori == false &&
                Entity.PianoDeiConti == false && Entity.ScadenzeAperte == false &&
                Entity.ImportaMovimenti == false)
            {
                messageList.Add(new MessageItem("Selezionare almeno un'opzione di esportazione/importazione", -1));
            }
            // The interchange folder checks apply to both directions.
            CheckPercorsi(messageList, result);

            if (Entity.TipoOperazione == TipoOperazioneDocFinance.Esportazione)
            {
                CheckDatiEsportazione(messageList);
            }
            else
            {
                CheckDatiImportazione(messageList, result);
            }
            if (messageList.Count != 0)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both server flags are read independently, so one call can add both messages.
        /// </summary>
        private static void CheckPercorsi(MessageList messageList, ResultEntity result)
        {
            if (result.Data.Get<bool>("PathInterscambioVuoto"))
                messageList.Add(new MessageItem("Indicare il percorso della cartella di interscambio nei parametri azienda", -1));
            if (!result.Data.Get<bool>("PathInterscambioValido"))
                messageList.Add(new MessageItem("Il percorso della cartella di interscambio indicato nei parametri azienda non esiste", -1));
        }

        /// <summary>
        /// If a rejects file exists and the user chooses to process it, ElaboraScarti is set and
        /// the import file and numbering checks are skipped; on No the same checks run as when no
        /// rejects file exists.
        /// </summary>
        private void CheckDatiImportazione(MessageList messageList, ResultEntity result)
        {
            //Verifico se esiste il file di scarti
            if (result.Data.Get<bool>("EsisteFileScarti"))
            {
                if (this.ClientCommand.ShowUserMessage(new TextItem("Esiste un file di scarti. Si vuole elaborare quello? In caso negativo il il file verrà rimosso.", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    Entity.ElaboraScarti = true;
                    return;
                }
                if (CheckEsistenzaFileImport(messageList, result.Data.Get<bool>("EsisteFileImport")))
                {
                    CheckRitornoCoge(messageList, result.Data.Get<bool>("IncongruenzaNumerazioneFile"), result.Data.Get<int>("RitornoCogeFile"));
                }
            }
            else
            {
                if (CheckEsistenzaFileImport(messageList, result.Data.Get<bool>("EsisteFileImport")))
                    CheckRitornoCoge(messageList, result.Data.Get<bool>("IncongruenzaNumerazioneFile"), result.Data.Get<int>("RitornoCogeFile"));
            }
        }

        /// <summary>
        /// File names are tested with IsNullOrWhiteSpace, while the company code and currency ISO
        /// code are tested with IsNullOrEmpty, so a code of only spaces passes.
        /// </summary>
        private void CheckDatiEsportazione(MessageList messageList)
        {
            if (Entity.AnagraficaClienti || Entity.AnagraficaFornitori || Entity.PianoDeiConti)
            {
                if (string.IsNullOrWhiteSpace(Entity.NomeFileAnagrafiche))
                    messageList.Add(new MessageItem("Indicare nome file Anagrafiche/Piano dei conti nei parametri azienda", -1));
            }
            if (Entity.ScadenzeAperte && string.IsNullOrWhiteSpace(Entity.NomeFileScadenziario))
                messageList.Add(new MessageItem("Indicare nome file Scadenziario nei parametri azienda", -1));
            if (string.IsNullOrEmpty(Entity.CodAzienda))
                messageList.Add(new MessageItem("Indicare un codice azienda nei parametri azienda", -1));
            if (Entity.ScadenzeAperte && string.IsNullOrEmpty(Entity.CodIsoValutaBase))
                messageList.Add(new MessageItem("Indicare un Codice ISO per la valuta base", -1));
        }

        /// <summary>
        /// When the server reports a numbering mismatch, the user must confirm; for example with
        /// incoming file 12 and last imported file 10 the dialog shows both numbers, and No or a
        /// dismissed dialog (None) adds a message that makes CheckDati fail.
        /// </summary>
        private void CheckRitornoCoge(MessageList messageList, bool incongruenzaNumerazioneFile, int ritornoCogeFile)
        {
            // Check numerazione file in import con quello dell'ultimo file importato
            if (incongruenzaNumerazioneFile)
            {
                UserMessageResult dialogResult = this.ClientCommand.ShowUserMessage(new TextItem(string.Format("Si sta tentando di importare il file nr {0}.\n" +
                            "Nr ultimo file importato: {1}.\n\n" +
                            "Si vuole proseguire?", ritornoCogeFile, Entity.UltimoRitornoCogeImportato), -1), UserMessageButton.YesNo);

                if (dialogResult == UserMessageResult.No || dialogResult == UserMessageResult.None)
                {
                    messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1));
                }
            }
        }

        /// <summary>
        /// Reads the four characters starting at zero-based index 243, trims trailing spaces and
        /// parses them; a line shorter than 247 characters throws ArgumentOutOfRangeException and a
        /// non-numeric field throws FormatException.
        /// </summary>
        private int GetAnnoCoge(string riga)
        {
            return int.Parse(riga.Substring(243, 4).TrimEnd());
        }

        private int GetRitornoCoge(string riga)
        {
            // Same rule as GetAnnoCoge for the next four characters, so the line needs at least
            // 251 characters.
            return int.Parse(riga.Substring(247, 4).TrimEnd());
        }

        /// <summary>
        /// Returns false after adding a message naming NomeFileMovimenti, which keeps the numbering
        /// check from running on a missing file.
        /// </summary>
        private bool CheckEsistenzaFileImport(MessageList messageList, bool esisteFileImport)
        {
            if (!esisteFileImport)
            {
                messageList.Add(new MessageItem("Il file " + Entity.NomeFileMovimenti + " non esiste al percorso di importazione indicato nei Parametri Azienda", -1));
                return false;
            }
            return true;
        }
        #endregion Overrides
    }
}
