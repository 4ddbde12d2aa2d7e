/*
 * Holds the target file name and export type for the profitability analysis export and rejects a
 * missing file name. A name counts as missing when it is blank, or when it equals the repository
 * folder for the chosen format followed by a backslash, that is, a folder with no file name. The
 * Excel repository is used for Xls and the report repository for Pdf.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity per la selezione del file in cui esportare la scheda principale dell'analisi di redditività
    /// Corrisponde alla FormSelezioneFileAnalisiRedditivita dell'app WinForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneFileAnalisiRedditivitaEntity : AbstractModalEntity
    {
        /// <summary>
        /// Both this backing field and the NomeFile property are data members, so the value is
        /// serialized under both names.
        /// </summary>
        [DataMember]
        private string mNomeFile;

        [DataMember]
        public string NomeFile
        {
            get { return mNomeFile; }
            set
            {
                if (mNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("NomeFile");
                    mNomeFile = value;
                    RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }

        [DataMember]
        public TipoEstensioneEsportazioneAnalisiDinamiche TipoEsportazione { get; set; }

        [DataMember]
        public TipoOperazioneEsportazioneAnalisiDinamiche TipoOperazione { get; set; }

        protected override void OnIsValid(MessageList messageList)
        {
            if (String.IsNullOrWhiteSpace(this.NomeFile))
            {
                messageList.Add(new MessageItem("Impostare un nome file", -1, nameof(NomeFile), MessageType.Error));
            }
            else
            {
                // For example, if the Excel repository path is C:\Repo, then exactly "C:\Repo\" is
                // rejected, while "C:\Repo\analisi.xls" passes. Export types other than Xls and
                // Pdf get no folder check.
                if (this.TipoEsportazione == TipoEstensioneEsportazioneAnalisiDinamiche.Xls && this.NomeFile == EstroHelper.GetRepositoryExcelPath() + "\\")
                {
                    messageList.Add(new MessageItem("Impostare un nome file", -1, nameof(NomeFile), MessageType.Error));
                }
                if (this.TipoEsportazione == TipoEstensioneEsportazioneAnalisiDinamiche.Pdf && this.NomeFile == EstroHelper.GetRepositoryReportPath() + "\\")
                {
                    messageList.Add(new MessageItem("Impostare un nome file", -1, nameof(NomeFile), MessageType.Error));
                }
            }
        }
    }
}
