/*
 * Modal entity collecting the settings for exporting rows to a spreadsheet file: the rows
 * themselves, layout column letters, worksheet and title-cell names, a file name and a path. Each
 * backed property raises a changing notification, stores the value, then raises a changed
 * notification, and does so only when the new value differs. Repeated assignments of an equal
 * value therefore fire no events. OnIsValid runs the base checks, then adds one message per
 * problem found on NomeFile and PercorsoFile.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(
     Namespace = "http://www.pellarex.it/entity"
    )]
    public class RiclassificazioneBilancioEsportaStrutturaEntity : AbstractModalEntity
    {
        public RiclassificazioneBilancioEsportaStrutturaEntity()
        { }
        #region Attributi

        private bool mAggiornaRiferimenti;
        /// <summary>
        /// Held by reference. The setter compares references, so editing items inside the same list
        /// raises no notification.
        /// </summary>
        private List<RigaRiclassificazioneBilancio> mRigheRiclassificazioneBilancio;
        private bool mComparato;
        private TipoBilancioRiclassificato mTipo;
        /// <summary>
        /// Column letters are stored as single chars; a new instance holds '\0' in each until set.
        /// </summary>
        private char mPrimaColonnaTestoScalare;
        private char mColonnaImportoAnno;
        private char mColonnaImportoAnnoPrec;
        private char mPrimaColonnaTestoContrapposto;
        private char mColonnaImportoContrappostoAnno;
        private char mColonnaImportoContrappostoAnnoPrec;
        /// <summary>
        /// Worksheet and title-cell names are plain strings; nothing in this class checks their
        /// format.
        /// </summary>
        private string mXLSWorkSheet;
        private string mCellaTitolo1;
        private string mCellaTitolo2;
        private string mCellaTitolo3;
        private string mCellaTitolo4;
        private string mNomeFile;

        #endregion

        #region Proprietà

        [DataMember]
        public bool AggiornaRiferimenti
        {
            get { return mAggiornaRiferimenti; }
            // This is the pattern every backed property follows: compare, raise changing with the
            // literal property name, assign, raise changed. The literal must match the property
            // name exactly, because nothing derives it.
            set { if (mAggiornaRiferimenti != value) { this.RaiseNotifyPropertyChanging("AggiornaRiferimenti"); mAggiornaRiferimenti = value; this.RaiseNotifyPropertyChanged("AggiornaRiferimenti"); } }
        }

        [DataMember]
        public List<RigaRiclassificazioneBilancio> RigheRiclassificazioneBilancio
        {
            get { return mRigheRiclassificazioneBilancio; }
            // An equal-content but different List instance still raises both events; the same
            // instance raises none.
            set { if (mRigheRiclassificazioneBilancio != value) { this.RaiseNotifyPropertyChanging("RigheRiclassificazioneBilancio"); mRigheRiclassificazioneBilancio = value; this.RaiseNotifyPropertyChanged("RigheRiclassificazioneBilancio"); } }
        }

        [DataMember]
        public bool Comparato
        {
            get { return mComparato; }
            set { if (mComparato != value) { this.RaiseNotifyPropertyChanging("Comparato"); mComparato = value; this.RaiseNotifyPropertyChanged("Comparato"); } }
        }

        [DataMember]
        public TipoBilancioRiclassificato Tipo
        {
            get { return mTipo; }
            set { if (mTipo != value) { this.RaiseNotifyPropertyChanging("Tipo"); mTipo = value; this.RaiseNotifyPropertyChanged("Tipo"); } }
        }

        [DataMember]
        public char PrimaColonnaTestoScalare
        {
            get { return mPrimaColonnaTestoScalare; }
            set { if (mPrimaColonnaTestoScalare != value) { this.RaiseNotifyPropertyChanging("PrimaColonnaTestoScalare"); mPrimaColonnaTestoScalare = value; this.RaiseNotifyPropertyChanged("PrimaColonnaTestoScalare"); } }
        }

        [DataMember]
        public char ColonnaImportoAnno
        {
            get { return mColonnaImportoAnno; }
            set { if (mColonnaImportoAnno != value) { this.RaiseNotifyPropertyChanging("ColonnaImportoAnno"); mColonnaImportoAnno = value; this.RaiseNotifyPropertyChanged("ColonnaImportoAnno"); } }
        }

        [DataMember]
        public char ColonnaImportoAnnoPrec
        {
            get { return mColonnaImportoAnnoPrec; }
            set { if (mColonnaImportoAnnoPrec != value) { this.RaiseNotifyPropertyChanging("ColonnaImportoAnnoPrec"); mColonnaImportoAnnoPrec = value; this.RaiseNotifyPropertyChanged("ColonnaImportoAnnoPrec"); } }
        }

        [DataMember]
        public char PrimaColonnaTestoContrapposto
        {
            get { return mPrimaColonnaTestoContrapposto; }
            set { if (mPrimaColonnaTestoContrapposto != value) { this.RaiseNotifyPropertyChanging("PrimaColonnaTestoContrapposto"); mPrimaColonnaTestoContrapposto = value; this.RaiseNotifyPropertyChanged("PrimaColonnaTestoContrapposto"); } }
        }

        [DataMember]
        public char ColonnaImportoContrappostoAnno
        {
            get { return mColonnaImportoContrappostoAnno; }
            set { if (mColonnaImportoContrappostoAnno != value) { this.RaiseNotifyPropertyChanging("ColonnaImportoContrappostoAnno"); mColonnaImportoContrappostoAnno = value; this.RaiseNotifyPropertyChanged("ColonnaImportoContrappostoAnno"); } }
        }

        [DataMember]
        public char ColonnaImportoContrappostoAnnoPrec
        {
            get { return mColonnaImportoContrappostoAnnoPrec; }
            set { if (mColonnaImportoContrappostoAnnoPrec != value) { this.RaiseNotifyPropertyChanging("ColonnaImportoContrappostoAnnoPrec"); mColonnaImportoContrappostoAnnoPrec = value; this.RaiseNotifyPropertyChanged("ColonnaImportoContrappostoAnnoPrec"); } }
        }

        [DataMember]
        public string XLSWorkSheet
        {
            get { return mXLSWorkSheet; }
            // String != compares by value (ordinal, case-sensitive), so re-assigning equal text
            // raises nothing, while null to empty does raise both events.
            set { if (mXLSWorkSheet != value) { this.RaiseNotifyPropertyChanging("XLSWorkSheet"); mXLSWorkSheet = value; this.RaiseNotifyPropertyChanged("XLSWorkSheet"); } }
        }

        [DataMember]
        public string CellaTitolo1
        {
            get { return mCellaTitolo1; }
            set { if (mCellaTitolo1 != value) { this.RaiseNotifyPropertyChanging("CellaTitolo1"); mCellaTitolo1 = value; this.RaiseNotifyPropertyChanged("CellaTitolo1"); } }
        }

        [DataMember]
        public string CellaTitolo2
        {
            get { return mCellaTitolo2; }
            set { if (mCellaTitolo2 != value) { this.RaiseNotifyPropertyChanging("CellaTitolo2"); mCellaTitolo2 = value; this.RaiseNotifyPropertyChanged("CellaTitolo2"); } }
        }

        [DataMember]
        public string CellaTitolo3
        {
            get { return mCellaTitolo3; }
            set { if (mCellaTitolo3 != value) { this.RaiseNotifyPropertyChanging("CellaTitolo3"); mCellaTitolo3 = value; this.RaiseNotifyPropertyChanged("CellaTitolo3"); } }
        }

        [DataMember]
        public string CellaTitolo4
        {
            get { return mCellaTitolo4; }
            set { if (mCellaTitolo4 != value) { this.RaiseNotifyPropertyChanging("CellaTitolo4"); mCellaTitolo4 = value; this.RaiseNotifyPropertyChanged("CellaTitolo4"); } }
        }

        [DataMember]
        public string NomeFile
        {
            get { return mNomeFile; }
            set { if (mNomeFile != value) { this.RaiseNotifyPropertyChanging("NomeFile"); mNomeFile = value; this.RaiseNotifyPropertyChanged("NomeFile"); } }
        }

        /// <summary>
        /// An auto-property, unlike the others: it raises no change notifications, yet OnIsValid
        /// still requires it.
        /// </summary>
        [DataMember]
        public string PercorsoFile { get; set; }
        #endregion

        #region Metodi

        /// <summary>
        /// Base validation runs first, then messages are appended; each uses code -1 and carries
        /// the name of the property it concerns.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // A blank or whitespace-only NomeFile gets only the missing-name message. The
            // extension test runs only when a name is present, so the two messages never appear
            // together.
            if (string.IsNullOrWhiteSpace(NomeFile))
                messageList.Add(new MessageItem("Impostare il nome del file su cui salvare", -1, "NomeFile"));
            else
            {
                // The test is case-insensitive through ToUpper, which uses the current culture.
                // For example, "Bilancio.xlsx" and "b.XLS" pass, while "b.csv" and "b.xlsm" fail.
                if (!NomeFile.ToUpper().EndsWith(".XLSX") && !NomeFile.ToUpper().EndsWith(".XLS"))
                    messageList.Add(new MessageItem("Il nome file deve terminare con .XLS o .XLSX", -1, "NomeFile"));
            }

            // Checked independently of NomeFile, so an empty form collects both the file-name
            // message and the path message.
            if(string.IsNullOrWhiteSpace(PercorsoFile))
                messageList.Add(new MessageItem("Impostare il percorso sul quale salvare il file", -1, "PercorsoFile"));
        }

        #endregion
    }
}
