/*
 * Modal entity holding a file name plus export type and operation selectors, and checking that a
 * real file name was entered. It rejects a blank name. For Xls or Report exports it also rejects a
 * name equal to the matching repository folder path followed by a backslash, that is, a folder
 * with no file part.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(
    Namespace = "http://www.pellarex.it/entity"
    )]
    public class SelezioneFileAnalisiBudgetEconomicoEntity : AbstractModalEntity
    {
        [DataMember]
        private string mNomeFile;
        [DataMember]
        public string NomeFile
        {
            get { return mNomeFile; }
            set { if (mNomeFile != value) { this.RaiseNotifyPropertyChanging("NomeFile"); mNomeFile = value; this.RaiseNotifyPropertyChanged("NomeFile"); } }
        }
        protected override void OnIsValid(MessageList messageList)
        {
            // Returns right after the blank-name message, so the path comparisons below never run
            // on a null or blank name.
            if (string.IsNullOrWhiteSpace(NomeFile))
            {
                messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile"));
                return;
            }
            // For example, if GetRepositoryExcelPath returns folder F, then "F\" is rejected and
            // "F\a.xlsx" passes. The comparison is exact and case-sensitive, so a path typed with
            // different casing is not caught.
            if (TipoEsportazione == TipoEstensioneEsportazioneAnalisiDinamiche.Xls)
                if (NomeFile == EstroHelper.GetRepositoryExcelPath() + @"\")
                    messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile"));
            // Report exports are compared against the report repository path instead. Any other
            // TipoEsportazione value gets no path check at all.
            if (TipoEsportazione == TipoEstensioneEsportazioneAnalisiDinamiche.Report)
                if (NomeFile == EstroHelper.GetRepositoryReportPath() + @"\")
                    messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile"));
        }

        [DataMember]
        public TipoEstensioneEsportazioneAnalisiDinamiche TipoEsportazione { get; set; }

        [DataMember]
        public TipoOperazioneEsportazioneAnalisiDinamiche TipoOperazione { get; set; }

    }
}
