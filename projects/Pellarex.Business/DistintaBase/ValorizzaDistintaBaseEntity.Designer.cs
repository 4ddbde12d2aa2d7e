namespace Pellarex.DistintaBase
{
    using System;
    using System.Runtime.Serialization;
    using System.Windows.Markup;
    using Pellarex.EstroAF;

    [DataContractAttribute()]
    public partial class ValorizzaDistintaBaseEntity : AbstractActionViewEntity
    {
        private String mDistintaDa;
        private String mDistintaA;
        private System.DateTime mDataCalcolo;
        private Boolean mConsideraDateValidita;
        private Boolean mUsaTipoValorizzazioneDistintaBase;
        private Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport mTipoValorizzazioneProdottoFinito;
        private Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport mTipoValorizzazioneSemilavorati;
        private Pellarex.Enum.TipoValorizzazioneMateriePrimeReport mTipoValorizzazioneMateriePrime;
        private Boolean mConsideraPercentualiDiScarto;
        private Boolean mConsideraStopEsplosione;
        private Boolean mConsideraLivelli;
        private Int32 mLivelloEsplosione;
        private Int32 mPageRows;
        private Pellarex.EstroAF.TempTable mRigheSelezione;

        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMemberAttribute()]
        public String DistintaDa
        {
            get
            {
                return this.mDistintaDa;
            }
            set
            {
                if ((this.mDistintaDa != value))
                {
                    this.RaiseNotifyPropertyChanging("DistintaDa");
                    this.mDistintaDa = value;
                    this.RaiseNotifyPropertyChanged("DistintaDa");
                }
            }
        }

        [DataMemberAttribute()]
        public String DistintaA
        {
            get
            {
                return this.mDistintaA;
            }
            set
            {
                if ((this.mDistintaA != value))
                {
                    this.RaiseNotifyPropertyChanging("DistintaA");
                    this.mDistintaA = value;
                    this.RaiseNotifyPropertyChanged("DistintaA");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "DataCalcolo")]
        public System.DateTime DataCalcolo
        {
            get
            {
                return this.mDataCalcolo;
            }
            set
            {
                if ((this.mDataCalcolo != value))
                {
                    this.RaiseNotifyPropertyChanging("DataCalcolo");
                    this.mDataCalcolo = value;
                    this.RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "ConsideraDateValidita")]
        public Boolean ConsideraDateValidita
        {
            get
            {
                return this.mConsideraDateValidita;
            }
            set
            {
                if ((this.mConsideraDateValidita != value))
                {
                    this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    this.mConsideraDateValidita = value;
                    this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "UsaTipoValorizzazioneDistintaBase")]
        public Boolean UsaTipoValorizzazioneDistintaBase
        {
            get
            {
                return this.mUsaTipoValorizzazioneDistintaBase;
            }
            set
            {
                if ((this.mUsaTipoValorizzazioneDistintaBase != value))
                {
                    this.RaiseNotifyPropertyChanging("UsaTipoValorizzazioneDistintaBase");
                    this.mUsaTipoValorizzazioneDistintaBase = value;
                    this.RaiseNotifyPropertyChanged("UsaTipoValorizzazioneDistintaBase");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "TipoValorizzazioneProdottoFinito")]
        public Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito
        {
            get
            {
                return this.mTipoValorizzazioneProdottoFinito;
            }
            set
            {
                if ((this.mTipoValorizzazioneProdottoFinito != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito");
                    this.mTipoValorizzazioneProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "TipoValorizzazioneSemilavorati")]
        public Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneSemilavorati
        {
            get
            {
                return this.mTipoValorizzazioneSemilavorati;
            }
            set
            {
                if ((this.mTipoValorizzazioneSemilavorati != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazioneSemilavorati");
                    this.mTipoValorizzazioneSemilavorati = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazioneSemilavorati");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "TipoValorizzazioneMateriePrime")]
        public Pellarex.Enum.TipoValorizzazioneMateriePrimeReport TipoValorizzazioneMateriePrime
        {
            get
            {
                return this.mTipoValorizzazioneMateriePrime;
            }
            set
            {
                if ((this.mTipoValorizzazioneMateriePrime != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazioneMateriePrime");
                    this.mTipoValorizzazioneMateriePrime = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazioneMateriePrime");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "ConsideraPercentualiDiScarto")]
        public Boolean ConsideraPercentualiDiScarto
        {
            get
            {
                return this.mConsideraPercentualiDiScarto;
            }
            set
            {
                if ((this.mConsideraPercentualiDiScarto != value))
                {
                    this.RaiseNotifyPropertyChanging("ConsideraPercentualiDiScarto");
                    this.mConsideraPercentualiDiScarto = value;
                    this.RaiseNotifyPropertyChanged("ConsideraPercentualiDiScarto");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "ConsideraStopEsplosione")]
        public Boolean ConsideraStopEsplosione
        {
            get
            {
                return this.mConsideraStopEsplosione;
            }
            set
            {
                if ((this.mConsideraStopEsplosione != value))
                {
                    this.RaiseNotifyPropertyChanging("ConsideraStopEsplosione");
                    this.mConsideraStopEsplosione = value;
                    this.RaiseNotifyPropertyChanged("ConsideraStopEsplosione");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "ConsideraLivelli")]
        public Boolean ConsideraLivelli
        {
            get
            {
                return this.mConsideraLivelli;
            }
            set
            {
                if ((this.mConsideraLivelli != value))
                {
                    this.RaiseNotifyPropertyChanging("ConsideraLivelli");
                    this.mConsideraLivelli = value;
                    this.RaiseNotifyPropertyChanged("ConsideraLivelli");
                }
            }
        }

        [DataMemberAttribute()]
        [DataParameterAttribute(Group = "Save", Name = "LivelloEsplosione")]
        public Int32 LivelloEsplosione
        {
            get
            {
                return this.mLivelloEsplosione;
            }
            set
            {
                if ((this.mLivelloEsplosione != value))
                {
                    this.RaiseNotifyPropertyChanging("LivelloEsplosione");
                    this.mLivelloEsplosione = value;
                    this.RaiseNotifyPropertyChanged("LivelloEsplosione");
                }
            }
        }

        [DataMemberAttribute()]
        public Int32 PageRows
        {
            get
            {
                return this.mPageRows;
            }
            set
            {
                if ((this.mPageRows != value))
                {
                    this.RaiseNotifyPropertyChanging("PageRows");
                    this.mPageRows = value;
                    this.RaiseNotifyPropertyChanged("PageRows");
                }
            }
        }

        [DataMemberAttribute()]
        [NoTemplateAttribute()]
        public Boolean MagazzinoDaAggiornare { get; set; }

        [DataMemberAttribute()]
        public Pellarex.EstroAF.TempTable RigheSelezione
        {
            get
            {
                return this.mRigheSelezione;
            }
            set
            {
                if ((this.mRigheSelezione != value))
                {
                    this.RaiseNotifyPropertyChanging("RigheSelezione");
                    this.mRigheSelezione = value;
                    this.RaiseNotifyPropertyChanged("RigheSelezione");
                }
            }
        }

		public void SetEsercizio(Pellarex.Common.Esercizio esercizio)
		{
			this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
		}

    }
}
