/*
 * Serializable state for a five-step wizard entity. It holds the user's filter values (a folder
 * path, a period, a currency, two causal codes and a flag for blocking warnings), temporary tables
 * for file selection, Excel rows and the positive and negative outcomes, and the company
 * consolidation parameters. Each notifying property follows the same pattern: if the new value
 * differs from the stored one, it raises a changing notification, stores the value, then raises a
 * changed notification. GetEntityStates supplies the step names. BinaryResultList collects binary
 * results, and the KnownType attribute lets the serializer handle that list's type.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    [DataContract]
    [KnownType(typeof(List<BinaryResultEntity>))]
    public class ImportazioneBilanciEntity : AbstractWizardEntity
    {
        /// <summary>
        /// The constructor leaves BinaryResultList as an empty list, so code that adds results
        /// right after construction needs no null check of its own.
        /// </summary>
        public ImportazioneBilanciEntity()
        {
            if (BinaryResultList == null)
            {
                BinaryResultList = new List<BinaryResultEntity>();
            }
        }

        /// <summary>
        /// Backing field for PercorsoCartella, the only property marked [Required] in this class.
        /// OnIsValid below adds no checks of its own.
        /// </summary>
        private string mPercorsoCartella;
        [DataMember]
        [Required]
        public string PercorsoCartella
        {
            get { return this.mPercorsoCartella; }
            set
            {
                // The equality test stops a repeated assignment of the same string, such as
                // setting "X" twice, from raising a second pair of notifications. The changing
                // notification fires before the field is written, so listeners can still read the
                // old value at that moment.
                if (this.mPercorsoCartella != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoCartella");
                    this.mPercorsoCartella = value;
                    this.RaiseNotifyPropertyChanged("PercorsoCartella");
                }
            }
        }

        private string mPeriodo;
        [DataMember]
        public string Periodo
        {
            get { return this.mPeriodo; }
            set
            {
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// [Column] maps Divisa to a column named CodDivisa, so the stored name differs from the
        /// property name. The two causal properties below follow the same Cod-prefixed naming.
        /// </summary>
        private string mDivisa;
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return this.mDivisa; }
            set
            {
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// WarningBloccanti is a plain flag; as a bool it reads false until it is set.
        /// </summary>
        private bool mWarningBloccanti;
        [DataMember]
        public bool WarningBloccanti
        {
            get { return this.mWarningBloccanti; }
            set
            {
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        private string mCausaleBilancioNotaIntegrativa;
        [DataMember]
        [Column(Name = "CodCausaleBilancioNotaIntegrativa")]
        public string CausaleBilancioNotaIntegrativa
        {
            get { return this.mCausaleBilancioNotaIntegrativa; }
            set
            {
                if (this.mCausaleBilancioNotaIntegrativa != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleBilancioNotaIntegrativa");
                    this.mCausaleBilancioNotaIntegrativa = value;
                    this.RaiseNotifyPropertyChanged("CausaleBilancioNotaIntegrativa");
                }
            }
        }

        private string mCausaleBilancio;
        [Column(Name = "CodCausaleBilancio")]
        [DataMember]
        public string CausaleBilancio
        {
            get { return this.mCausaleBilancio; }
            set
            {
                if (this.mCausaleBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleBilancio");
                    this.mCausaleBilancio = value;
                    this.RaiseNotifyPropertyChanged("CausaleBilancio");
                }
            }
        }

        /// <summary>
        /// SelezioneFiles and EsitoNegativo are TempTable1N, while RigheExcel and EsitoPositivo are
        /// TempTable. All four fields start null until they are assigned.
        /// </summary>
        private TempTable1N mSelezioneFiles;
        [DataMember]
        public TempTable1N SelezioneFiles
        {
            get { return this.mSelezioneFiles; }
            set
            {
                if (this.mSelezioneFiles != value)
                {
                    this.RaiseNotifyPropertyChanging("SelezioneFiles");
                    this.mSelezioneFiles = value;
                    this.RaiseNotifyPropertyChanged("SelezioneFiles");
                }
            }
        }

        private TempTable mRigheExcel;
        [DataMember]
        public TempTable RigheExcel
        {
            get { return this.mRigheExcel; }
            set
            {
                if (this.mRigheExcel != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheExcel");
                    this.mRigheExcel = value;
                    this.RaiseNotifyPropertyChanged("RigheExcel");
                }
            }
        }

        /// <summary>
        /// ListaFiles is an auto-property with no change notifications and no initializer, so it
        /// stays null until assigned. BinaryResultList differs: the constructor fills it.
        /// </summary>
        [DataMember]
        public List<FileDaImportareResultConsolidati> ListaFiles { get; set; }

        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return this.mEsitoPositivo; }
            set
            {
                if (this.mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
            set
            {
                if (this.mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Parametri aziendali dei consolidati, impostati tramite SetParametriConsolidati.
        /// </summary>
        [DataMember]
        public ParametriAziendaConsolidati ParametriAziendaConsolidatiEDI { get; protected set; }

        /// <summary>
        /// Imposta i parametri aziendali dei consolidati.
        /// </summary>
        /// <param name="parametriAziendaConsolidati">entità di parametri con cui effettuare l'operazione</param>
        public void SetParametriConsolidati(ParametriAziendaConsolidati parametriAziendaConsolidati)
        {
            // Outside derived classes, this method is the only way to set the property, because
            // its setter is protected. The argument is stored as given, null included, and no
            // change notification is raised.
            ParametriAziendaConsolidatiEDI = parametriAziendaConsolidati;
        }

        /// <summary>
        /// OnIsValid adds no messages, so this entity defines no validation rules of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Returns a new list on each call, with the five states in order: Filtri, Selezione,
        /// Simulazione, ListaControllo, Esito. Callers can modify the returned list without
        /// affecting later calls.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// BinaryResultList is serialized as a data member and carries [NoTemplate]. Its
        /// List&lt;BinaryResultEntity&gt; type is declared as a known type on the class.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public List<BinaryResultEntity> BinaryResultList { get; set; }
    }
}
