/*
 * Holds the file name and budget header data for importing or exporting a cost-centre budget
 * through Excel, with the rows, binary result and export file name carried alongside. OnIsValid
 * always checks the file name, rejecting a blank one or one equal to the Excel repository folder
 * plus a backslash. Only when TipoOperazione is ImportaCentriDiCosto does it also require a budget
 * code, a description, a periodicity other than Nessuna and a non-zero financial year. Messages
 * accumulate, so every missing field is reported in one pass.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity per selezionare e esportare il file del Budget di Centri di Costo
    /// Corrisponde alla FormSelezioneFileBudgetCdc dell'applicazione WinForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneFileBudgetCdcEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties below. RigheBudgetCdc, TipoOperazione,
        /// BinaryResult and FileExcelExport are plain members and raise no notifications.
        /// </summary>
        private string mNomeFile;
        private string mCodBudget;
        private string mDescrizione;
        private PeriodicitaBudgetCdc mPeriodicita;
        private short mCodEsercizio;

        [DataMember]
        public List<RigaBudgetCdc> RigheBudgetCdc;

        [DataMember]
        public string NomeFile
        {
            get { return mNomeFile; }
            set
            {
                // Every setter here follows one pattern: assigning an equal value does nothing,
                // otherwise changing and changed are raised around the store.
                if (mNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("NomeFile");
                    mNomeFile = value;
                    RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }

        [DataMember]
        public string CodBudget
        {
            get { return mCodBudget; }
            set
            {
                if (mCodBudget != value)
                {
                    RaiseNotifyPropertyChanging("CodBudget");
                    mCodBudget = value;
                    RaiseNotifyPropertyChanged("CodBudget");
                }
            }
        }

        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        public PeriodicitaBudgetCdc Periodicita
        {
            get { return mPeriodicita; }
            set
            {
                if (mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        [DataMember]
        public short CodEsercizio
        {
            get { return mCodEsercizio; }
            set
            {
                if (mCodEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("CodEsercizio");
                    mCodEsercizio = value;
                    RaiseNotifyPropertyChanged("CodEsercizio");
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Unlike the profitability export, this folder check does not depend on an export
            // type; it always compares against the Excel repository path.
            if (String.IsNullOrWhiteSpace(this.NomeFile))
            {
                messageList.Add(new MessageItem("Impostare un nome file", -1, nameof(NomeFile), MessageType.Error));
            }
            else if (this.NomeFile == EstroHelper.GetRepositoryExcelPath() + "\\")
            {
                messageList.Add(new MessageItem("Impostare un nome file", -1, nameof(NomeFile), MessageType.Error));
            }

            // Any other operation value skips the header checks. On import, for example, CodBudget
            // "" together with CodEsercizio 0 yields two separate messages.
            if (this.TipoOperazione == TipoOperazioneBudgetCdc.ImportaCentriDiCosto)
            {
                // IsNullOrEmpty is used here, unlike the file name check, so a code made only of
                // spaces is accepted.
                if (String.IsNullOrEmpty(this.CodBudget))
                {
                    messageList.Add(new MessageItem("Inserire un codice Budget", -1, nameof(this.CodBudget), MessageType.Error));
                }

                if (String.IsNullOrEmpty(this.Descrizione))
                {
                    messageList.Add(new MessageItem("Inserire una descrizione", -1, nameof(this.Descrizione), MessageType.Error));
                }

                if (this.Periodicita == PeriodicitaBudgetCdc.Nessuna)
                {
                    messageList.Add(new MessageItem("Inserire una periodicità", -1, nameof(this.Periodicita), MessageType.Error));
                }

                // Zero, the default of the short field, is treated as no financial year chosen.
                if (this.CodEsercizio == 0)
                {
                    messageList.Add(new MessageItem("Inserire un esercizio", -1, nameof(this.CodEsercizio), MessageType.Error));
                }
            }
        }

        [DataMember]
        public TipoOperazioneBudgetCdc TipoOperazione { get; set; }

        [DataMember]
        public BinaryResultEntity BinaryResult { get; set; }

        [DataMember]
        public string FileExcelExport { get; set; }
    }
}
