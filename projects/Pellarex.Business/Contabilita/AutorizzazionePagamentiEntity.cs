/*
 * Carries the filter values (Fornitore, the DaDataScadenza/ADataScadenza and
 * DaDataDocumento/ADataDocumento ranges, ImportoScadenza, IdDistinta and flags) together with a
 * TempTable of result rows in Scadenze. Most filter properties carry a DataParameter in the
 * Refresh group, which gives the name each value is exposed under. ConsideraProvvisorie, Scadenze
 * and the plain string and flag properties at the end carry none. Each property with a backing
 * field skips equal values; otherwise it raises a changing notification, assigns, then raises a
 * changed notification.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AutorizzazionePagamentiEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Leaves messageList untouched, so this override adds no validation messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        /// <summary>
        /// Backing fields for the notifying properties below; the auto-properties further down have
        /// none.
        /// </summary>
        private int mFornitore;
        private DateTime mDaDataScadenza;
        private DateTime mADataScadenza;
        private DateTime mDaDataDocumento;
        private DateTime mADataDocumento;
        private decimal mImportoScadenza;
        private int mIdDistinta;
        private bool mVisualizzaRateAutorizzate;
        private bool mConsideraProvvisorie;

        /// <summary>
        /// Holds the row set exposed through Scadenze; nothing in this class fills or reads its
        /// rows.
        /// </summary>
        private TempTable mScadenze;

        /// <summary>
        /// Exposed in the Refresh group under the name IdAnagrafica, not Fornitore; renaming the
        /// property leaves that parameter name unchanged.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "IdAnagrafica")]
        public int Fornitore
        {
            get { return this.mFornitore; }
            set
            {
                // Equal values skip both notifications, so assigning the current value again
                // raises no events. The changing event fires before the field is written, so its
                // handlers still see the old value.
                if (this.mFornitore != value)
                {
                    this.RaiseNotifyPropertyChanging("Fornitore");
                    this.mFornitore = value;
                    this.RaiseNotifyPropertyChanged("Fornitore");
                }
            }
        }

        /// <summary>
        /// DynamicDate declares DynamicDateValues.MinDate as the default for this lower due-date
        /// bound, and ADataScadenza pairs it with MaxDate. The two document-date bounds carry no
        /// DynamicDate attribute.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DaDataScadenza")]
        [DynamicDate(DefaultValue = DynamicDateValues.MinDate)]
        public DateTime DaDataScadenza
        {
            get { return this.mDaDataScadenza; }
            set
            {
                if (this.mDaDataScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DaDataScadenza");
                    this.mDaDataScadenza = value;
                    this.RaiseNotifyPropertyChanged("DaDataScadenza");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ADataScadenza")]
        [DynamicDate(DefaultValue = DynamicDateValues.MaxDate)]
        public DateTime ADataScadenza
        {
            get { return this.mADataScadenza; }
            set
            {
                if (this.mADataScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging("ADataScadenza");
                    this.mADataScadenza = value;
                    this.RaiseNotifyPropertyChanged("ADataScadenza");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DaDataDocumento")]
        public DateTime DaDataDocumento
        {
            get { return this.mDaDataDocumento; }
            set
            {
                if (this.mDaDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DaDataDocumento");
                    this.mDaDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DaDataDocumento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ADataDocumento")]
        public DateTime ADataDocumento
        {
            get { return this.mADataDocumento; }
            set
            {
                if (this.mADataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("ADataDocumento");
                    this.mADataDocumento = value;
                    this.RaiseNotifyPropertyChanged("ADataDocumento");
                }
            }
        }

        /// <summary>
        /// ImportoScadenza and IdDistinta belong to the Refresh group like the dates; zero is
        /// stored like any other value, and nothing here tells it apart from unset.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ImportoScadenza")]
        public decimal ImportoScadenza
        {
            get { return this.mImportoScadenza; }
            set
            {
                if (this.mImportoScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoScadenza");
                    this.mImportoScadenza = value;
                    this.RaiseNotifyPropertyChanged("ImportoScadenza");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return this.mIdDistinta; }
            set
            {
                if (this.mIdDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistinta");
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "VisualizzaRateAutorizzate")]
        public bool VisualizzaRateAutorizzate
        {
            get { return this.mVisualizzaRateAutorizzate; }
            set
            {
                if (this.mVisualizzaRateAutorizzate != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaRateAutorizzate");
                    this.mVisualizzaRateAutorizzate = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaRateAutorizzate");
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring filters, ConsideraProvvisorie has no DataParameter, so it is
        /// outside the Refresh group even though it serializes as a DataMember.
        /// </summary>
        [DataMember]
        public bool ConsideraProvvisorie
        {
            get { return this.mConsideraProvvisorie; }
            set
            {
                if (this.mConsideraProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraProvvisorie");
                    this.mConsideraProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("ConsideraProvvisorie");
                }
            }
        }

        /// <summary>
        /// This auto-property is in the Refresh group but raises no change notifications when set,
        /// unlike the backing-field properties above.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ImportoAutorizzazioneOperatore")]
        public decimal ImportoAutorizzazioneOperatore { get; set; }

        [DataMember]
        public TempTable Scadenze
        {
            get
            {
                return this.mScadenze;
            }
            set
            {
                // For TempTable, != is reference inequality unless the type overloads the
                // operator. So a different instance holding the same rows still raises both
                // notifications.
                if (this.mScadenze != value)
                {
                    this.RaiseNotifyPropertyChanging("Scadenze");
                    this.mScadenze = value;
                    this.RaiseNotifyPropertyChanged("Scadenze");
                }
            }
        }

        /// <summary>
        /// Operatore, UtenteLogin and RefreshSoloRateAutorizzate are serialized but carry no
        /// DataParameter and raise no notifications.
        /// </summary>
        [DataMember]
        public string Operatore { get; set; }

        [DataMember]
        public string UtenteLogin { get; set; }

        [DataMember]
        public bool RefreshSoloRateAutorizzate { get; set; }
    }
}
