/*
 * Imports article images from disk and sends them to the server in one of two modes, chosen by
 * whether the entity holds an article code. With a code, which comes from the client parameter
 * during data load, one selected file is checked and sent for that article. Without one, a root
 * folder is scanned: each subfolder name is taken as the article code, and each file inside it is
 * checked. Rejected files become warning rows in Entity.RigheErrore. Accepted images are collected
 * in mImmagini and pushed through the server command in batches of at most five, via
 * Entity.ListaImmagini.
 */
namespace Pellarex.Servizi
{
    using Pellarex.EstroAF;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>Definisce la classe del manager CaricamentoImmaginiArticoloManager.</summary>
    public class CaricamentoImmaginiArticoloManager : UIManagerBase
    {
        #region Protected fields

        /// <summary>Definisce la proprietà d'istanza <b>ServerCommand</b>.</summary>
        protected ActionViewCommand mServerCommand;

        /// <summary>Lista d'appoggio usata per la selezione multipla.</summary>
        protected List<ImmagineArticolo> mImmagini;

        #endregion
        /// <summary>Percorso file da dove effettuare il caricamento dell'immagine.</summary>
        public SelectFileControlDescriptor PercorsoFile { get; protected set; }

        /// <summary>Articolo a cui associare le immagini.</summary>
        public CodeControlDescriptor Articolo { get; protected set; }

        /// <summary>
        /// Ricava l'istanza tipizzata dell'entità associata.
        /// </summary>
        public CaricamentoImmaginiArticoloEntity Entity => (CaricamentoImmaginiArticoloEntity)mEntity;

        /// <summary>
        /// Rappresenta il costruttore di default della classe <see cref="CaricamentoImmaginiArticoloManager"/>.
        /// </summary>
        public CaricamentoImmaginiArticoloManager()
        {
        }

        /// <summary>
        /// Metodo invocato quando il manager viene istanziato
        /// </summary>
        public override void OnInit()
        {
            // OnAction sends every batch through this command, so it must be created before any
            // action runs.
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();
            // The article lookup is bound to the article registry view and made read-only, so the
            // user cannot edit the code in this control.
            this.Articolo.ViewName = "AnagraficaArticoli";
            this.Articolo.IsReadOnly = true;

        }

        /// <summary>
        ///   Metodo chiamato quando i dati vengono caricati nell'entità.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // A client parameter selects single-file mode. The article code is copied into the
            // entity, and the picker opens one file filtered to the three accepted extensions.
            // Without a parameter, the picker selects a folder and Entity.Articolo keeps its
            // loaded value, which sends OnAction into the folder scan when it is empty.
            if (this.ClientParam != null)
            {
                var param = this.ClientParam as CaricamentoImmaginiArticoloParamEntity;
                this.Entity.Articolo = param.Articolo;
                this.PercorsoFile.DialogType = DialogType.OpenFile;
                this.PercorsoFile.Filter = "File Immagini (*.jpg,*.jpeg,*.png) | *.jpg;*.jpeg;*.png";
                this.PercorsoFile.ShowFullPath = true;
            }
            else
            {
                this.PercorsoFile.DialogType = DialogType.SelectFolder;
                this.PercorsoFile.ShowFullPath = true;
            }
        }

        /// <summary>
        /// Metodo chiamato quando si viene invocato un comando applicativo.
        /// </summary>
        /// <param name="action">Codice del comando.</param>
        protected override void OnAction(string action)
        {
            DataParameters arg = new DataParameters();
            switch (action)
            {
                default:
                    break;
                case "Execute":

                    // The list is recreated on every Execute, so images accepted in an earlier run
                    // are not sent again.
                    mImmagini = new List<ImmagineArticolo>();
                    // An empty or whitespace article code selects the folder scan. Otherwise
                    // PercorsoFile is treated as a single file for Entity.Articolo.
                    if (string.IsNullOrWhiteSpace(Entity.Articolo))
                    {
                        if (Directory.Exists(Entity.PercorsoFile))
                        {
                            // Only the immediate subfolders of the root are scanned, and only the
                            // files directly inside them. Files in the root itself and folders
                            // nested deeper are not read. For example, root\A100\A100.jpg yields
                            // article "A100".
                            var foldersToAnalyze = Directory.EnumerateDirectories(Entity.PercorsoFile).ToList();
                            if (foldersToAnalyze.Count > 0)
                            {
                                // Error rows are cleared only here, once per folder scan that
                                // finds at least one subfolder. Single-file mode never clears
                                // them, so its warnings add to whatever rows are already there.
                                Entity.RigheErrore.Clear();
                                foreach (string folder in foldersToAnalyze)
                                {
                                    var files = Directory.EnumerateFiles(folder).ToList();
                                    var codiceArticolo = Path.GetFileName(folder);
                                    foreach (string file in files)
                                    {
                                        var estensione = Path.GetExtension(file).ToLowerInvariant();
                                        // The extension match ignores case, so "foto.JPG"
                                        // is accepted.
                                        if (estensione == ".png" || estensione == ".jpeg" || estensione == ".jpg")
                                        {
                                            ImmagineArticolo nuovaImmagine = new ImmagineArticolo();
                                            nuovaImmagine.Articolo = codiceArticolo;
                                            nuovaImmagine.NomeFile = Path.GetFileNameWithoutExtension(file);
                                            // The whole file is read into memory before the size
                                            // test, so an oversized file is still read in full
                                            // before it is rejected.
                                            nuovaImmagine.Immagine = File.ReadAllBytes(file);
                                            // An image is marked as default when its name without
                                            // extension equals the folder name exactly, using an
                                            // ordinal, case-sensitive comparison. For example,
                                            // "A100.png" in folder "A100" is marked, but
                                            // "a100.png" is not.
                                            nuovaImmagine.Predefinita = (codiceArticolo == nuovaImmagine.NomeFile) ? true : false;
                                            nuovaImmagine.State = EntityState.Added;
                                            nuovaImmagine.UltimaModifica = DateTime.Now;
                                            // The checks run in order, and the '+' test comes
                                            // before the size test. A file that fails both gets
                                            // only the '+' warning.
                                            if (nuovaImmagine.NomeFile.Contains("+"))
                                            {
                                                var riga = new RigaErroreCaricamentoImmagini();
                                                riga.TipoErrore = MessageType.Warning;
                                                riga.Messaggio = "Il nome dell'immagine " + file + " contiene il carattere non consentito '+'";
                                                Entity.RigheErrore.Add(riga);

                                            }
                                            else if (nuovaImmagine.Immagine.Length > 204800) //max dimensione 200 kb
                                            {
                                                var riga = new RigaErroreCaricamentoImmagini();
                                                riga.TipoErrore = MessageType.Warning;
                                                riga.Messaggio = "La dimensione dell'immagine " + file + " è superiore alla massima dimensione consentita di 200 KB";
                                                Entity.RigheErrore.Add(riga);
                                            }
                                            else
                                            {
                                                // Only files that pass the extension, '+' and size
                                                // checks reach the list. The size limit is 204800
                                                // bytes (200 × 1024), and the test is strictly
                                                // greater than, so a file of exactly 204800 bytes is
                                                // accepted.
                                                mImmagini.Add(nuovaImmagine);
                                            }
                                        }
                                        else
                                        {
                                            // Each file in a subfolder that is not an image gets
                                            // its own warning row instead of being skipped
                                            // silently.
                                            var riga = new RigaErroreCaricamentoImmagini();
                                            riga.TipoErrore = MessageType.Warning;
                                            riga.Messaggio = "L'estensione dell'immagine " + file + " non è consentita";
                                            Entity.RigheErrore.Add(riga);
                                        }

                                    }

                                }
                                // If every file was rejected, nothing is sent and no completion
                                // message is shown. Only the warning rows in RigheErrore remain.
                                if (mImmagini.Count > 0)
                                {
                                    foreach (var immagine in mImmagini)
                                    {
                                        Entity.ListaImmagini.Add(immagine);
                                        // Each time the list reaches five, the whole entity is
                                        // sent and the list is emptied. For example, 12 accepted
                                        // images are sent as batches of 5 and 5, and the remaining
                                        // 2 go out at the final flush.
                                        if(Entity.ListaImmagini.Count == 5)
                                        {
                                            this.mServerCommand.ExecuteAction("Execute", Entity);
                                            Entity.ListaImmagini.Clear();
                                        }
                                    }

                                    // Sends the remainder of fewer than five. When the count is an
                                    // exact multiple of five, the loop has already emptied the
                                    // list and this send is skipped.
                                    if(Entity.ListaImmagini.Count > 0)
                                    {
                                        this.mServerCommand.ExecuteAction("Execute", Entity);
                                        Entity.ListaImmagini.Clear();
                                    }
                                    // The completion message is shown once, after all batches have
                                    // been sent.
                                    MessageList messaggiOut = new MessageList();
                                    messaggiOut.Add(new MessageItem("Caricamento Immagini Terminato", -1, MessageType.Info));
                                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggiOut);
                                }
                            }
                            else
                            {
                                // The root folder exists but has no subfolders, so nothing is read
                                // and the error rows are left untouched.
                                MessageList messaggiOut = new MessageList();
                                messaggiOut.Add(new MessageItem("Il percorso selezionato non contiene cartelle", -1, MessageType.Info));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggiOut);
                            }

                        }
                        else
                        {
                            // The root path does not exist as a folder, and the user is told the
                            // path is not valid.
                            MessageList messaggiOut = new MessageList();
                            messaggiOut.Add(new MessageItem("Il percorso di salvataggio non è valido", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggiOut);
                        }
                    }
                    else
                    {
                        // This branch checks the name and size but not the extension. Only the
                        // dialog filter set in OnDataLoaded limits the file type.
                        if (File.Exists(Entity.PercorsoFile))
                        {
                            ImmagineArticolo nuovaImmagine = new ImmagineArticolo();
                            nuovaImmagine.Articolo = Entity.Articolo;
                            nuovaImmagine.NomeFile = Path.GetFileNameWithoutExtension(Entity.PercorsoFile);
                            nuovaImmagine.Immagine = File.ReadAllBytes(Entity.PercorsoFile);
                            // As in the folder scan, the image is the default only when the file
                            // name matches the article code exactly.
                            nuovaImmagine.Predefinita = (Entity.Articolo == nuovaImmagine.NomeFile) ? true : false;
                            nuovaImmagine.State = EntityState.Added;
                            nuovaImmagine.UltimaModifica = DateTime.Now;
                            if (nuovaImmagine.NomeFile.Contains("+"))
                            {
                                var riga = new RigaErroreCaricamentoImmagini();
                                riga.TipoErrore = MessageType.Warning;
                                riga.Messaggio = "Il nome dell'immagine " + Entity.PercorsoFile + " contiene il carattere non consentito '+'";
                                Entity.RigheErrore.Add(riga);

                            }
                            else if (nuovaImmagine.Immagine.Length > 204800) //max dimensione 200 kb
                            {
                                var riga = new RigaErroreCaricamentoImmagini();
                                riga.TipoErrore = MessageType.Warning;
                                riga.Messaggio = "La dimensione dell'immagine " + Entity.PercorsoFile + " è superiore alla massima dimensione consentita di 200 KB";
                                Entity.RigheErrore.Add(riga);
                            }
                            else
                            {
                                mImmagini.Add(nuovaImmagine);
                            }
                            // Here mImmagini holds at most the one file, so a single-item list is
                            // sent once.
                            if (mImmagini.Count > 0)
                            {
                                Entity.ListaImmagini.Add(mImmagini[0]);
                                this.mServerCommand.ExecuteAction("Execute", Entity);
                                Entity.ListaImmagini.Clear();
                                MessageList messaggiOut = new MessageList();
                                messaggiOut.Add(new MessageItem("Caricamento Immagini Terminato", -1, MessageType.Info));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggiOut);
                            }
                        }
                        else
                        {
                            // The selected path is not an existing file, so nothing is read or
                            // sent.
                            MessageList messaggiOut = new MessageList();
                            messaggiOut.Add(new MessageItem("Il percorso di salvataggio non è valido", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggiOut);
                        }
                    }

                    break;
            }
        }
    }
}
