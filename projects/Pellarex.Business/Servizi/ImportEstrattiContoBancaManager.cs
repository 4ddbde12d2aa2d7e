/*
 * Imports a bank statement file selected by the user. When NomeFile changes, the file is checked,
 * read whole into ContenutoFile, and the first lines starting with " RH" and " 61" fill the
 * creation date and the operating bank. OnBeforeAction repeats the file check and rejects the
 * action while either of those two fields is still unset, so a file whose header could not be
 * parsed cannot be run. "Execute" hands the import to the server command and reports the number of
 * imported movements and the number of rejects, counted from the returned messages.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Servizio di importazione estratti conto bancari.
    /// </summary>
    public class ImportEstrattiContoBancaManager: UIManagerBase
    {
        /// <summary>
        /// Comandi
        /// </summary>
        protected ActionViewCommand mServerCommand;

        /// <summary>
        /// Entità associata a questa maschera.
        /// </summary>
        protected ImportEstrattiContoBancaEntity Entity { get { return (ImportEstrattiContoBancaEntity)mEntity; } }

        /// <summary>
        /// Descrittore del campo <see cref="ImportEstrattiContoBancaEntity.NomeFile"/>.
        /// </summary>
        public SelectFileControlDescriptor NomeFile { get; protected set; }

        /// <summary>
        /// Chiamata alla creazione di questo manager.
        /// </summary>
        public override void OnInit()
        {
            // The command is used by "Execute" and supplies the AlbeTor object for the bank lookup
            // in CompilaDescrizioneBanca.
            mServerCommand = (ActionViewCommand)this.CreateCommand<ActionViewCommand>();
        }

        /// <summary>
        /// Chiamato quando viene riempito il descrittore da caricare in maschera.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            ResultEntity result = new ResultEntity();
            if (action == "Execute")
            {
                // The server imports from the entity, including the ContenutoFile lines read when
                // the file was chosen.
                result = mServerCommand.ExecuteAction("Execute", Entity);
                int importati = result.Data.Get<int>("NumeroMovimentiImportati");
                // Each returned message counts as one reject; for example 40 imported movements
                // with 3 messages show the "with errors" text and "Scarti: 3".
                if (result.MessageList.Count > 0)
                    this.ClientCommand.ShowUserMessage(new TextItem(string.Format("Operazione completata con errori. \n" +
                        "Movimenti Importati: {0} \n" +
                        "Scarti: {1} \n" +
                        "Controllare nella casella Notifiche. ", importati, result.MessageList.Count), -1), UserMessageButton.OK);
                else
                    this.ClientCommand.ShowUserMessage(new TextItem(string.Format("Operazione completata senza errori. \n" +
                        "Movimenti Importati: {0} \n" +
                        "Scarti: {1} ", importati, result.MessageList.Count), -1), UserMessageButton.OK);
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "NomeFile")
            {
                OnDataChangedNomeFile();
            }
        }
        /// <summary>
        /// The returned list, not an exception, carries the problems found before the action runs.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);
            MessageList messageList = CheckFile();
            // With a path set, an empty bank or a null creation date means the header parsing did
            // not complete; with no path CheckFile has already added its own message.
            if (Entity.NomeFile != null)
                if (string.IsNullOrEmpty(Entity.BancaOperante) || Entity.DataCreazione == DBHelper.NullDateValue)
                    messageList.Add(new MessageItem("Il file che si sta cercando di importare non è valido.", -1, MessageType.Error));
            return messageList;
        }

        private void OnDataChangedNomeFile()
        {
            // Both fields are reset before parsing so values from a previous file cannot survive a
            // failed parse, which OnBeforeAction would then block.
            Entity.BancaOperante = string.Empty;
            Entity.DataCreazione = DBHelper.NullDateValue;
            MessageList messageList = CheckFile();
            if (messageList.Count > 0)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
                return;
            }
            // The file is read only after CheckFile reports no problem.
            Entity.ContenutoFile = File.ReadAllLines(Entity.NomeFile);
            try
            {
                // First throws InvalidOperationException when no line matches, and the catch turns
                // that and any Substring error on a short line into one generic message.
                String rigaRH = Entity.ContenutoFile.First(r => r.StartsWith(" RH"));
                String riga61 = Entity.ContenutoFile.First(r => r.StartsWith(" 61"));
                CompilaDataCreazione(rigaRH);
                CompilaDescrizioneBanca(riga61);
            }
            catch (Exception)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Il file che si sta cercando di importare non è valido.", -1));
            }
        }

        private void CompilaDataCreazione(String rigaRH)
        {
            // Takes six characters from index 13 as day, month and two-digit year, parsed with the
            // invariant culture; a line shorter than 19 characters throws and is caught by the
            // caller.
            String dataCreazione = rigaRH.Substring(13, 6);
            if (!String.IsNullOrEmpty(dataCreazione))
            {
                DateTime parsedData;
                // A date that does not parse leaves DataCreazione at the null value set earlier,
                // so the action stays blocked.
                if (DateTime.TryParseExact(dataCreazione, "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedData))
                {
                    Entity.DataCreazione = parsedData;
                }
                else
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("La data creazione specificata nel file non è valida.", -1));
                }
                
            }
        }
        private void CompilaDescrizioneBanca(String riga61)
        {
            // The account parts are cut at fixed offsets from the record and combined by
            // CreaCodiceIban.
            String controllo = riga61.Substring(99, 2);
            String CIN = riga61.Substring(101, 2);
            String ABI = riga61.Substring(51, 1);
            String CAB = riga61.Substring(52, 5);
            String numeroConto = riga61.Substring(57, 5);
            String internalAccount = riga61.Substring(62, 12);
            String iban = UtilityGestionale.CreaCodiceIban(CIN, ABI, CAB, numeroConto, internalAccount, controllo);
            // The bank lookup runs only for a valid IBAN; otherwise BancaOperante stays empty and
            // OnBeforeAction rejects the file.
            if(UtilityGestionale.IbanValido(iban))
            {
                // If several company banks match, the first one returned is taken.
                BancaDitta banca = AlbeTorCommon.GetBancheDittaIBAN(mServerCommand.AlbeTor, controllo, CIN, ABI, CAB, numeroConto, internalAccount).FirstOrDefault();
                if (banca != null)
                {
                    Entity.IdBancaOperante = banca.IdBanca;
                    Entity.BancaOperante = banca.Descrizione;
                }
                else
                {
                    this.ClientCommand.ShowUserMessage(new TextItem("La banca specificata nel file non è censita.", -1));
                }
            }
            else
            {
                this.ClientCommand.ShowUserMessage(new TextItem("l'IBAN specificato nel file non è valido.", -1));
            }
        }
        /// <summary>
        /// Returns a list of problems rather than throwing; a null path gives only the empty-path
        /// message.
        /// </summary>
        private MessageList CheckFile()
        {
            MessageList messageList = new MessageList();
            if (Entity.NomeFile != null)
            {
                try
                {
                    // The file is opened for reading and closed at once, with nothing read. A
                    // missing or locked file throws here and becomes a message.
                    using (FileStream file = new FileStream(Entity.NomeFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                    }
                }
                catch (FileNotFoundException)
                {
                    // FileNotFoundException derives from IOException, so it must be caught first
                    // to get its own message.
                    messageList.Add(new MessageItem("Il file al percorso selezionato non esiste %s", -1, MessageType.Error, new String[] { Entity.NomeFile }));
                }
                catch (IOException ioExcp)
                {
                    // Other I/O errors, such as a locked file or a missing folder, report the
                    // system message as it stands.
                    messageList.Add(new MessageItem(ioExcp.Message, -1, MessageType.Error));
                }
                catch (Exception exc)
                {
                    messageList.Add(new MessageItem(exc.Message, -1, MessageType.Error));
                }
            }
            else
            {
                messageList.Add(new MessageItem("Il percorso è vuoto. Selezionare un percorso per Confermare.", -1, MessageType.Error));
            }
            return messageList;
        }


    }
}
