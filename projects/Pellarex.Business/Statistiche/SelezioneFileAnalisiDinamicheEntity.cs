/*
 * Input for choosing the destination file of a dynamic-analysis export, plus a parameter object
 * that carries the export format and operation into it. Validation rejects an empty name. It also
 * rejects a name equal to the Excel repository folder (for Xls) or the report repository folder
 * (for Pdf) followed by a backslash, which is a folder with no file name after it.
 */
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneFileAnalisiDinamicheEntity : AbstractModalEntity
    {
        /// <summary>
        /// Both this field and the NomeFile property below are marked as data members.
        /// </summary>
        [DataMember]
        private string mNomeFile;
        [DataMember]
        public string NomeFile
        {
            get { return mNomeFile; }
            set { if (mNomeFile != value) { RaiseNotifyPropertyChanging("NomeFile"); mNomeFile = value; RaiseNotifyPropertyChanged("NomeFile"); } }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(NomeFile))
            {
                messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile", MessageType.Error));
            }
            else
            {
                // Each format is compared only with its own repository folder, so an Xls export
                // named after the report folder passes this check. Formats other than Xls and Pdf
                // are checked only for emptiness.
                if (TipoEsportazione == TipoEstensioneEsportazioneAnalisiDinamiche.Xls && NomeFile == EstroHelper.GetRepositoryExcelPath() + "\\")
                {
                    messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile", MessageType.Error));
                }

                if (TipoEsportazione == TipoEstensioneEsportazioneAnalisiDinamiche.Pdf && NomeFile == EstroHelper.GetRepositoryReportPath() + "\\")
                {
                    messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile", MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Auto-properties, so unlike NomeFile they raise no change notifications.
        /// </summary>
        [DataMember]
        public TipoEstensioneEsportazioneAnalisiDinamiche TipoEsportazione
        {
            get;
            set;
        }

        [DataMember]
        public TipoOperazioneEsportazioneAnalisiDinamiche TipoOperazione
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Carries the chosen format and operation into the selection entity. The parameterless
    /// constructor leaves both at their enum defaults.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneFileAnalisiDinamicheParamEntity : GenericParamEntity
    {
        public SelezioneFileAnalisiDinamicheParamEntity() { }

        public SelezioneFileAnalisiDinamicheParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche tipoEsportazione, TipoOperazioneEsportazioneAnalisiDinamiche tipoOperazione) 
        {
            TipoEsportazione = tipoEsportazione;
            TipoOperazione = tipoOperazione;
        }

        [DataMember]
        public TipoEstensioneEsportazioneAnalisiDinamiche TipoEsportazione
        {
            get;
            set;
        }

        [DataMember]
        public TipoOperazioneEsportazioneAnalisiDinamiche TipoOperazione
        {
            get;
            set;
        }
    }

}
