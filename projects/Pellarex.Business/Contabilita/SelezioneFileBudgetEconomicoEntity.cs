/*
 * Modal entity for a budget file operation, carrying a file name, a ContoDa to ContoA range, an
 * IdBudget, a description, a CodEsercizio and an optional list of budget rows. Four of the
 * properties are tagged with the "Filter" DataParameter group. Validation always requires a file
 * name other than the bare Excel repository folder. It requires IdBudget, Descrizione and
 * CodEsercizio only when TipoOperazione is Esportazione. Backed properties raise changing and
 * changed notifications only when the value actually changes.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(
    Namespace = "http://www.pellarex.it/entity"
    )]
    public class SelezioneFileBudgetEconomicoEntity : AbstractModalEntity
    {
        #region Attributi
        private string mContoDa;
        private string mContoA;
        private bool mSoloCompilati;
        private string mNomeFile;
        private int mIdBudget;
        private string mDescrizione;
        private short mCodEsercizio;
        /// <summary>
        /// A public field, not a property: it is serialized, but assigning it raises no change
        /// notification.
        /// </summary>
        [DataMember]
        public List<RigaBudgetEconomicoBudget> RigheBudgetEconomico;
        #endregion

        #region Proprieta
        /// <summary>
        /// ContoDa, ContoA, SoloCompilati and IdBudget carry this same Group "Filter" tag;
        /// Descrizione, CodEsercizio and NomeFile do not.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filter")]
        public string ContoDa
        {
            get { return mContoDa; }
            set { if (mContoDa != value) { this.RaiseNotifyPropertyChanging("ContoDa"); mContoDa = value; this.RaiseNotifyPropertyChanged("ContoDa"); } }
        }
        [DataMember]
        [DataParameter(Group = "Filter")]
        public string ContoA
        {
            get { return mContoA; }
            set { if (mContoA != value) { this.RaiseNotifyPropertyChanging("ContoA"); mContoA = value; this.RaiseNotifyPropertyChanged("ContoA"); } }
        }

        [DataMember]
        [DataParameter(Group = "Filter")]
        public bool SoloCompilati
        {
            get { return mSoloCompilati; }
            set { if (mSoloCompilati != value) { this.RaiseNotifyPropertyChanging("SoloCompilati"); mSoloCompilati = value; this.RaiseNotifyPropertyChanged("SoloCompilati"); } }
        }

        [DataMember]
        public string NomeFile
        {
            get { return mNomeFile; }
            set { if (mNomeFile != value) { this.RaiseNotifyPropertyChanging("NomeFile"); mNomeFile = value; this.RaiseNotifyPropertyChanged("NomeFile"); } }
        }

        [DataMember]
        [DataParameter(Group = "Filter")]
        public int IdBudget
        {
            get { return mIdBudget; }
            set { if (mIdBudget != value) { this.RaiseNotifyPropertyChanging("IdBudget"); mIdBudget = value; this.RaiseNotifyPropertyChanged("IdBudget"); } }
        }

        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } }
        }
        [DataMember]
        public short CodEsercizio
        {
            get { return mCodEsercizio; }
            set { if (mCodEsercizio != value) { this.RaiseNotifyPropertyChanging("CodEsercizio"); mCodEsercizio = value; this.RaiseNotifyPropertyChanged("CodEsercizio"); } }
        }
        #endregion

        #region Metodi

        /// <summary>
        /// Does not call base.OnIsValid, unlike RiclassificazioneBilancioEsportaStrutturaEntity, so
        /// only the messages added here are produced.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // A blank name and a bare folder name get the same message; the else-if stops both
            // checks from firing on one name.
            if (string.IsNullOrWhiteSpace(NomeFile))
                messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile"));
            else if (NomeFile == EstroHelper.GetRepositoryExcelPath() + @"\")
                messageList.Add(new MessageItem("Impostare un nome file", -1, "NomeFile"));

            // These checks run alongside the file-name check, so an export submitted with nothing
            // filled in collects four messages.
            if (TipoOperazione == TipoOperazioneBudgetCdc.Esportazione)
            {
                if (IdBudget == 0)
                    messageList.Add(new MessageItem("Inserire un codice Budget", -1, "CodBudget"));
                // Uses IsNullOrEmpty, unlike the file-name check, so a whitespace-only Descrizione
                // passes.
                if (string.IsNullOrEmpty(Descrizione))
                    messageList.Add(new MessageItem("Inserire una descrizione", -1, "Descrizione"));
                // Zero is the default of the short, so an untouched CodEsercizio counts as
                // missing.
                if (CodEsercizio == 0)
                    messageList.Add(new MessageItem("Inserire un esercizio", -1, "CodEsercizio"));
            }
        }



        [DataMember]
        public TipoOperazioneBudgetCdc TipoOperazione { get; set; }

        /// <summary>
        /// Neither BinaryResult nor FileExcelExport is read by validation; both are plain
        /// auto-properties without notifications.
        /// </summary>
        [DataMember]
        public BinaryResultEntity BinaryResult { get; set; }

        [DataMember]
        public string FileExcelExport { get; set; }
        #endregion
    }
}
