/*
 * Drives the withholding certification form. OnDataChanged locks or clears groups of fields as the
 * certification type and commitment data change. OnAction handles Execute: it requires an existing
 * PercorsoSalvataggio folder and asks the server for a zip, which it writes to the temp folder. It
 * then asks before overwriting PDFs already in the folder, deletes them and unzips there. The
 * outcome is reported through ClientCommand messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.IO;

namespace Pellarex.Percipienti
{
    public class CertificazioneRitenuteManager : UIManagerBase
    {
        #region fields
        protected ActionViewCommand mServerCommand;
        #endregion

        #region properties

        public CodeControlDescriptor Percipiente { get; protected set; }
        public ControlDescriptor DatiRappFirmatario { get; protected set; }
        public ControlDescriptor DocumentoSintetico { get; protected set; }
        public ControlDescriptor ImpegnoPresTelematica { get; protected set; }

        public CertificazioneRitenuteEntity Entity
        {
            get { return (CertificazioneRitenuteEntity)mEntity; }
        }
        #endregion

        #region methods

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();

            Percipiente.ViewName = "AnagraficaFornitori";
            Percipiente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Percipiente.BrowserFilter = Percipiente_BrowserFilter;
        }

        protected override void OnAction(string action)
        {
            // Any action other than Execute is ignored.
            if (action == "Execute")
            {
                //se il percorso di salvataggio è settato
                if (Directory.Exists(Entity.PercorsoSalvataggio))
                {
                    // Ticks make the temp name differ from call to call, so repeated runs do not
                    // write to the same zip.
                    string zipFileName = Path.GetTempPath() + "CU_" + DateTime.Now.Ticks + ".zip";

                    // The cast expects a BinaryResultEntity. If it carries messages, they are
                    // shown and nothing is saved.
                    BinaryResultEntity result = (BinaryResultEntity)mServerCommand.ExecuteAction(action, Entity);

                    if (!result.HasMessages)
                    {
                        MessageList messages = new MessageList();
                        result.BytesToFile(zipFileName);

                        // EndsWith here is case-sensitive, so an entry ending in .PDF is not
                        // counted.
                        string[] pdfFileNameList = ZipHelper.List(zipFileName).Where(a => a.EndsWith(".pdf")).ToArray();

                        // If the user declines to overwrite, nothing is deleted or extracted.
                        if (CheckFilesPath(pdfFileNameList))
                        {
                            bool errorSave = false;
                            // Existing PDFs are deleted before extracting. An exception from
                            // deleting, unzipping or removing the temp zip is reported as a
                            // file-open warning.
                            try
                            {
                                //controllo se esistono già i file di destinazione
                                CancellaFilePercorsoDestinazione(zipFileName);

                                ZipHelper.Unzip(zipFileName, Entity.PercorsoSalvataggio);
                                File.Delete(zipFileName);
                            }
                            catch
                            {
                                messages.Add(new MessageItem("Impossibile salvare, file aperto.", -1, MessageType.Warning));
                                ClientCommand.ShowUserMessage(new TextItem("Esito:"), messages);
                                errorSave = true;
                            }

                            if (!errorSave)
                            {
                                messages.Add(new MessageItem("Salvataggio riuscito", -1, MessageType.Warning));
                                ClientCommand.ShowUserMessage(new TextItem("Esito:"), messages);
                            }
                        }

                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), result.MessageList);
                    }
                }
                else
                {
                    MessageList messages = new MessageList();
                    messages.Add(new MessageItem("Il percorso di salvataggio non è valido", -1, MessageType.Warning));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);
                }
            }
        }

        /// <summary>
        /// Base handling runs first. CodiceFiscaleIntermediario and DataImpegno share a case, and
        /// Impegno is validated before the date is brought in line.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoCertificazione":
                    {
                        AbilitaCampi();
                        break;
                    }
                case "CodiceCarica":
                    {
                        VerificaCampoCodCarica();
                        break;
                    }
                case "CodiceFiscaleIntermediario":
                case "DataImpegno":
                    {
                        CheckRequiredImpPresTelematica();
                        break;
                    }
                case "Impegno":
                    {
                        VerificaImpegno();
                        CheckRequiredImpPresTelematica();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Warns for values outside 1 to 15 and for 10, such as 0, 10 or 16. It only shows a
        /// message; the value stays.
        /// </summary>
        private void VerificaCampoCodCarica()
        {
            if (Entity.CodiceCarica == 10 || Entity.CodiceCarica < 1 || Entity.CodiceCarica > 15)
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Valore Codice Carica non valido, inserire un valore da 1 a 9 e da 11 a 15.", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);
            }
        }

        /// <summary>
        /// Accepts 0, 1 and 2 without a message. Any other value gets a warning but is kept.
        /// </summary>
        private void VerificaImpegno()
        {
            if (Entity.Impegno != 1 && Entity.Impegno != 2 && Entity.Impegno != 0)
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Nel campo Impegno a Presentare in via Telematica la Comunicazione è possibile inserire solo i valori 1 o 2.", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);
            }
        }

        /// <summary>
        /// When an intermediary tax code or a nonzero Impegno is present, an empty DataImpegno is
        /// filled with the application date, and a date already set is kept. Otherwise the date
        /// goes back to the null date and the tax code is blanked.
        /// </summary>
        private void CheckRequiredImpPresTelematica()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CodiceFiscaleIntermediario) || Entity.Impegno != 0)
            {
                if (Entity.DataImpegno == DBHelper.NullDateValue)
                    Entity.DataImpegno = UserContext.Current.DataApplicazione;
            }
            else
            {
                Entity.DataImpegno = DBHelper.NullDateValue;
                Entity.CodiceFiscaleIntermediario = "";
            }
        }

        /// <summary>
        /// Limits the lookup to records flagged Percipiente.
        /// </summary>
        private void Percipiente_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Percipiente", "Percipiente", null, DataType.Boolean, Operator.Equal, true));
        }

        /// <summary>
        /// Slashes are removed from each entry name before it is joined to the folder, so an entry
        /// a/b.pdf maps to ab.pdf, the same mapping CheckFilesPath uses.
        /// </summary>
        private void CancellaFilePercorsoDestinazione(string zipFileName)
        {
            var list = ZipHelper.List(zipFileName);
            foreach (string fileName in list)
            {
                string file = fileName.Replace("/", "");
                //cancello il vecchio
                if (fileName.EndsWith(".pdf") && File.Exists(Path.Combine(Entity.PercorsoSalvataggio, file)))
                {
                    File.Delete(Path.Combine(Entity.PercorsoSalvataggio, file));
                }
            }

        }

        /// <summary>
        /// Counts the PDFs that already exist in the target folder under their slash-stripped
        /// names. More than one brings a question about several certifications, exactly one a
        /// question about that percipient's. A No answer shows an interruption notice and returns
        /// false; no existing files, or a Yes answer, return true.
        /// </summary>
        private bool CheckFilesPath(string[] pdfFileNameList)
        {
            MessageList messages = new MessageList();
            int counter = 0;
            foreach (string pdfFile in pdfFileNameList)
            {
                if (File.Exists(Path.Combine(Entity.PercorsoSalvataggio, pdfFile.Replace("/", ""))))
                {
                    counter++;
                }
            }

            if (counter > 1)
            {
                if (ClientCommand.ShowUserMessage(new TextItem("Esistono già delle certificazioni, sovrascriverle?"), UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    messages.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Info));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);
                    return false;
                }


            }
            else if (counter == 1)
            {
                if (ClientCommand.ShowUserMessage(new TextItem("Esiste già una certificazione per il percipiente, sovrascriverla?"), UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    messages.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Info));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// CertificazioneUnica clears the signatory, summary and telematic-commitment fields and
        /// locks their groups. Any other type unlocks the groups without restoring values. The last
        /// call then resets DataImpegno and the intermediary code if both commitment inputs are
        /// empty.
        /// </summary>
        private void AbilitaCampi()
        {
            if (Entity.TipoCertificazione == TipoCertificazioneRitenute.CertificazioneUnica)
            {
                Entity.CodiceFiscaleRappFirmatario = string.Empty;
                Entity.CodiceCarica = 0;
                Entity.CodiceFiscaleSocDichiarante = string.Empty;
                Entity.CognomeRappFirmatario = string.Empty;
                Entity.NomeRappFirmatario = string.Empty;
                Entity.NumeroCertificazioni = 0;
                Entity.CodiceFiscaleIntermediario = string.Empty;
                Entity.Impegno = 0;
                Entity.DataImpegno = DBHelper.NullDateValue;

                DatiRappFirmatario.IsReadOnly = true;
                DocumentoSintetico.IsReadOnly = true;
                ImpegnoPresTelematica.IsReadOnly = true;
            }
            else
            {
                DatiRappFirmatario.IsReadOnly = false;
                DocumentoSintetico.IsReadOnly = false;
                ImpegnoPresTelematica.IsReadOnly = false;
            }
            CheckRequiredImpPresTelematica();
        }
        #endregion
    }
}
