/*
 * Holds one causale record for percipienti. It carries a code, a descrizione and a tributo code,
 * plus the percentages and flags for cassa albo, rivalsa previdenziale, ritenuta and Enasarco, and
 * the conto and IVA codes for compensi, spese anticipate, erario and cassa albo. All properties
 * are DataMember, and every one except CausaleMovimentata carries a Column attribute, often under
 * a shorter name. All setters share one pattern: skip when unchanged, otherwise raise changing,
 * store, raise changed. OnIsValid adds one cross-field rule linking PercentualeEnasarco to
 * ContributoEnasarcoAgente. Required attributes mark four further properties.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliPercipientiEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields start at their type defaults: null strings, false flags and zero
        /// percentages. A fresh instance therefore passes the Enasarco check in OnIsValid, because
        /// PercentualeEnasarco is 0.
        /// </summary>
        private string mCausale;
        private string mDescrizione;
        private string mCodiceTributo;
        private decimal mPercentualeCassaAlbo;
        private bool mCassaSoggettaIva;
        private bool mCassaSoggettaRitenuta;
        private bool mCassaSoggettaEnasarco;
        private decimal mPercentualeRivalsaPrevidenziale;
        private bool mRivalsaSoggettaRitenuta;
        private bool mRivalsaSoggettaEnasarco;
        private string mContoErario;
        private decimal mPercentualeRitenuta;
        private decimal mPercentualeImponibile;
        private string mContributoEnasarcoAgente;
        private decimal mPercentualeEnasarco;
        private decimal mPercentualeImponibileEnasarco;
        private decimal mPercentualeEnasarcoAzienda;
        private bool mRilevazioneEnasarcoCompetenza;
        private string mContoCompensi;
        private string mIvaParcella;
        private string mIvaParcellaNonImponibile;
        private string mContoSpesenticipate;
        private string mIvaSpeseAnticipate;
        private bool mSpeseSoggetteRitenuta;
        private bool mSpeseSoggetteCassaAlbo;
        private bool mSpeseSoggetteEnasarco;
        private bool mCausaleMovimentata;
        private bool mRivalsaInCassaAlbo;
        private bool mAbilitaGestioneDateValidita;
        private string mContoCassaAlbo;

        /// <summary>
        /// Only PercentualeEnasarco triggers the rule; PercentualeEnasarcoAzienda and
        /// PercentualeImponibileEnasarco are never examined. IsNullOrWhiteSpace treats null, empty
        /// and blank alike. With PercentualeEnasarco 8.5 and ContributoEnasarcoAgente "  ", one
        /// message is added; with 8.5 and a non-blank code, none is added. The property is read
        /// through its getter and the code through its field, which the getter returns unchanged.
        /// The message names ContributoEnasarcoAgente as its property and passes -1 as its second
        /// argument.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            //'... controllo parametri Enasarco
            if (PercentualeEnasarco != decimal.Zero && string.IsNullOrWhiteSpace(mContributoEnasarcoAgente))
                messageList.Add(new MessageItem("E' presente una percentuale di enasarco. Indicare il conto contabile per la rilevazione del contributo a carico percipiente", -1, "ContributoEnasarcoAgente"));
        }

        /// <summary>
        /// The property and column names differ here (Causale vs CodCausale), as for most
        /// properties in this class. Renaming a property leaves its Column mapping alone, but the
        /// string literals passed to both notifications must be renamed with it.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                // String != compares contents, so reassigning an equal code raises neither
                // notification. RaiseNotifyPropertyChanging runs while the field still holds the
                // old value, so a handler reading Causale at that moment sees the old code.
                // RaiseNotifyPropertyChanged runs only after the store.
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Descrizione is one of the four Required properties in this class. The Title text travels
        /// with the attribute, apart from the column name.
        /// </summary>
        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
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
        [Column(Name = "CodiceTributo")]
        public string CodiceTributo
        {
            get { return mCodiceTributo; }
            set
            {
                if (mCodiceTributo != value)
                {
                    RaiseNotifyPropertyChanging("CodiceTributo");
                    mCodiceTributo = value;
                    RaiseNotifyPropertyChanged("CodiceTributo");
                }
            }
        }

        /// <summary>
        /// Percentages are decimals and the setter checks no range, so negative values or values
        /// above 100 are stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "PercCassaAlbo")]
        public decimal PercentualeCassaAlbo
        {
            get { return mPercentualeCassaAlbo; }
            set
            {
                // Decimal equality ignores scale, so replacing 10.0 with 10.00 raises no
                // notification and keeps the stored 10.0 with its original scale.
                if (mPercentualeCassaAlbo != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCassaAlbo");
                    mPercentualeCassaAlbo = value;
                    RaiseNotifyPropertyChanged("PercentualeCassaAlbo");
                }
            }
        }

        /// <summary>
        /// The three CassaSoggetta flags are independent bools; nothing in this class ties them to
        /// PercentualeCassaAlbo or to each other.
        /// </summary>
        [DataMember]
        [Column(Name = "CassaSoggIva")]
        public bool CassaSoggettaIva
        {
            get { return mCassaSoggettaIva; }
            set
            {
                if (mCassaSoggettaIva != value)
                {
                    RaiseNotifyPropertyChanging("CassaSoggettaIva");
                    mCassaSoggettaIva = value;
                    RaiseNotifyPropertyChanged("CassaSoggettaIva");
                }
            }
        }


        [DataMember]
        [Column(Name = "CassaSoggRit")]
        public bool CassaSoggettaRitenuta
        {
            get { return mCassaSoggettaRitenuta; }
            set
            {
                if (mCassaSoggettaRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("CassaSoggettaRitenuta");
                    mCassaSoggettaRitenuta = value;
                    RaiseNotifyPropertyChanged("CassaSoggettaRitenuta");
                }
            }
        }


        [DataMember]
        [Column(Name = "CassaSoggEnasarco")]
        public bool CassaSoggettaEnasarco
        {
            get { return mCassaSoggettaEnasarco; }
            set
            {
                if (mCassaSoggettaEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("CassaSoggettaEnasarco");
                    mCassaSoggettaEnasarco = value;
                    RaiseNotifyPropertyChanged("CassaSoggettaEnasarco");
                }
            }
        }

        /// <summary>
        /// PercentualeRivalsaPrevidenziale is stored on its own; its two RivalsaSogg flags and
        /// RivalsaInCassaAlbo are separate bools that this class never reads.
        /// </summary>
        [DataMember]
        [Column(Name = "PercRivalsaPrev")]
        public decimal PercentualeRivalsaPrevidenziale
        {
            get { return mPercentualeRivalsaPrevidenziale; }
            set
            {
                if (mPercentualeRivalsaPrevidenziale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRivalsaPrevidenziale");
                    mPercentualeRivalsaPrevidenziale = value;
                    RaiseNotifyPropertyChanged("PercentualeRivalsaPrevidenziale");
                }
            }
        }


        [DataMember]
        [Column(Name = "RivalsaSoggRitenuta")]
        public bool RivalsaSoggettaRitenuta
        {
            get { return mRivalsaSoggettaRitenuta; }
            set
            {
                if (mRivalsaSoggettaRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("RivalsaSoggettaRitenuta");
                    mRivalsaSoggettaRitenuta = value;
                    RaiseNotifyPropertyChanged("RivalsaSoggettaRitenuta");
                }
            }
        }

        [DataMember]
        [Column(Name = "RivalsaSoggEnasarco")]
        public bool RivalsaSoggettaEnasarco
        {
            get { return mRivalsaSoggettaEnasarco; }
            set
            {
                if (mRivalsaSoggettaEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("RivalsaSoggettaEnasarco");
                    mRivalsaSoggettaEnasarco = value;
                    RaiseNotifyPropertyChanged("RivalsaSoggettaEnasarco");
                }
            }
        }

        /// <summary>
        /// Required, with a title that names the erario conto for ritenuta d'acconto; the column is
        /// CodContoErario.
        /// </summary>
        [DataMember]
        [Required(Title = "Conto Erario Ritenuta d'acconto")]
        [Column(Name = "CodContoErario")]
        public string ContoErario
        {
            get { return mContoErario; }
            set
            {
                if (mContoErario != value)
                {
                    RaiseNotifyPropertyChanging("ContoErario");
                    mContoErario = value;
                    RaiseNotifyPropertyChanged("ContoErario");
                }
            }
        }


        /// <summary>
        /// PercentualeRitenuta and PercentualeImponibile are kept as two separate values; this
        /// class never multiplies or otherwise combines them.
        /// </summary>
        [DataMember]
        [Column(Name = "PercRitenuta")]
        public decimal PercentualeRitenuta
        {
            get { return mPercentualeRitenuta; }
            set
            {
                if (mPercentualeRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRitenuta");
                    mPercentualeRitenuta = value;
                    RaiseNotifyPropertyChanged("PercentualeRitenuta");
                }
            }
        }


        [DataMember]
        [Column(Name = "PercImponibile")]
        public decimal PercentualeImponibile
        {
            get { return mPercentualeImponibile; }
            set
            {
                if (mPercentualeImponibile != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeImponibile");
                    mPercentualeImponibile = value;
                    RaiseNotifyPropertyChanged("PercentualeImponibile");
                }
            }
        }


        /// <summary>
        /// Stores a conto code rather than an amount, under column CodContoEnasarcoCaricoAg. It
        /// carries no Required attribute, yet OnIsValid demands a non-blank value whenever
        /// PercentualeEnasarco is non-zero.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoEnasarcoCaricoAg")]
        public string ContributoEnasarcoAgente
        {
            get { return mContributoEnasarcoAgente; }
            set
            {
                if (mContributoEnasarcoAgente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoEnasarcoAgente");
                    mContributoEnasarcoAgente = value;
                    RaiseNotifyPropertyChanged("ContributoEnasarcoAgente");
                }
            }
        }


        /// <summary>
        /// Any non-zero value, including a negative one such as -1, makes OnIsValid require
        /// ContributoEnasarcoAgente; only exactly 0 leaves it optional.
        /// </summary>
        [DataMember]
        [Column(Name = "PercEnasarco")]
        public decimal PercentualeEnasarco
        {
            get { return mPercentualeEnasarco; }
            set
            {
                if (mPercentualeEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeEnasarco");
                    mPercentualeEnasarco = value;
                    RaiseNotifyPropertyChanged("PercentualeEnasarco");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercImponibileEnasarco")]
        public decimal PercentualeImponibileEnasarco
        {
            get { return mPercentualeImponibileEnasarco; }
            set
            {
                if (mPercentualeImponibileEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeImponibileEnasarco");
                    mPercentualeImponibileEnasarco = value;
                    RaiseNotifyPropertyChanged("PercentualeImponibileEnasarco");
                }
            }
        }

        /// <summary>
        /// A non-zero PercentualeEnasarcoAzienda with a blank ContributoEnasarcoAgente adds no
        /// message, since OnIsValid looks only at PercentualeEnasarco.
        /// </summary>
        [DataMember]
        [Column(Name = "PercEnasarcoAzienda")]
        public decimal PercentualeEnasarcoAzienda
        {
            get { return mPercentualeEnasarcoAzienda; }
            set
            {
                if (mPercentualeEnasarcoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeEnasarcoAzienda");
                    mPercentualeEnasarcoAzienda = value;
                    RaiseNotifyPropertyChanged("PercentualeEnasarcoAzienda");
                }
            }
        }

        /// <summary>
        /// Bool stored under column EnasarcoCompetenza; the property name adds the Rilevazione
        /// prefix, so lookups by column and by property use different names.
        /// </summary>
        [DataMember]
        [Column(Name = "EnasarcoCompetenza")]
        public bool RilevazioneEnasarcoCompetenza
        {
            get { return mRilevazioneEnasarcoCompetenza; }
            set
            {
                if (mRilevazioneEnasarcoCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("RilevazioneEnasarcoCompetenza");
                    mRilevazioneEnasarcoCompetenza = value;
                    RaiseNotifyPropertyChanged("RilevazioneEnasarcoCompetenza");
                }
            }
        }

        /// <summary>
        /// Maps to CodCompensi and, unlike ContoErario, IvaParcella and IvaParcellaNonImponibile,
        /// carries no Required attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCompensi")]
        public string ContoCompensi
        {
            get { return mContoCompensi; }
            set
            {
                if (mContoCompensi != value)
                {
                    RaiseNotifyPropertyChanging("ContoCompensi");
                    mContoCompensi = value;
                    RaiseNotifyPropertyChanged("ContoCompensi");
                }
            }
        }


        /// <summary>
        /// IvaParcella and IvaParcellaNonImponibile are both Required, under titles naming the IVA
        /// conto for compensi and for their non-imponibile part.
        /// </summary>
        [DataMember]
        [Required(Title="Conto Iva Compensi")]
        [Column(Name = "CodIvaParcella")]
        public string IvaParcella
        {
            get { return mIvaParcella; }
            set
            {
                if (mIvaParcella != value)
                {
                    RaiseNotifyPropertyChanging("IvaParcella");
                    mIvaParcella = value;
                    RaiseNotifyPropertyChanged("IvaParcella");
                }
            }
        }

        [DataMember]
        [Required(Title="Conto Iva Compensi - parte Non Imponibile")]
        [Column(Name = "CodIvaParcellaNonImp")]
        public string IvaParcellaNonImponibile
        {
            get { return mIvaParcellaNonImponibile; }
            set
            {
                if (mIvaParcellaNonImponibile != value)
                {
                    RaiseNotifyPropertyChanging("IvaParcellaNonImponibile");
                    mIvaParcellaNonImponibile = value;
                    RaiseNotifyPropertyChanged("IvaParcellaNonImponibile");
                }
            }
        }

        /// <summary>
        /// Kept under its own name, with column CodSpeseAntic. Neither it nor IvaSpeseAnticipate is
        /// Required, unlike the compensi IVA pair above.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSpeseAntic")]
        public string ContoSpesenticipate
        {
            get { return mContoSpesenticipate; }
            set
            {
                if (mContoSpesenticipate != value)
                {
                    RaiseNotifyPropertyChanging("ContoSpesenticipate");
                    mContoSpesenticipate = value;
                    RaiseNotifyPropertyChanged("ContoSpesenticipate");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodIvaSpeseAntic")]
        public string IvaSpeseAnticipate
        {
            get { return mIvaSpeseAnticipate; }
            set
            {
                if (mIvaSpeseAnticipate != value)
                {
                    RaiseNotifyPropertyChanging("IvaSpeseAnticipate");
                    mIvaSpeseAnticipate = value;
                    RaiseNotifyPropertyChanged("IvaSpeseAnticipate");
                }
            }
        }

        /// <summary>
        /// The three SpeseSoggette flags parallel the CassaSoggetta and RivalsaSogg flags but are
        /// stored and notified separately; changing one never touches the others.
        /// </summary>
        [DataMember]
        [Column(Name = "SpeseSoggRit")]
        public bool SpeseSoggetteRitenuta
        {
            get { return mSpeseSoggetteRitenuta; }
            set
            {
                if (mSpeseSoggetteRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("SpeseSoggetteRitenuta");
                    mSpeseSoggetteRitenuta = value;
                    RaiseNotifyPropertyChanged("SpeseSoggetteRitenuta");
                }
            }
        }

        [DataMember]
        [Column(Name = "SpeseSoggCassa")]
        public bool SpeseSoggetteCassaAlbo
        {
            get { return mSpeseSoggetteCassaAlbo; }
            set
            {
                if (mSpeseSoggetteCassaAlbo != value)
                {
                    RaiseNotifyPropertyChanging("SpeseSoggetteCassaAlbo");
                    mSpeseSoggetteCassaAlbo = value;
                    RaiseNotifyPropertyChanged("SpeseSoggetteCassaAlbo");
                }
            }
        }

        [DataMember]
        [Column(Name = "SpeseSoggEnasarco")]
        public bool SpeseSoggetteEnasarco
        {
            get { return mSpeseSoggetteEnasarco; }
            set
            {
                if (mSpeseSoggetteEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("SpeseSoggetteEnasarco");
                    mSpeseSoggetteEnasarco = value;
                    RaiseNotifyPropertyChanged("SpeseSoggetteEnasarco");
                }
            }
        }


        /// <summary>
        /// The only property without a Column attribute, carrying NoTemplate instead, so no column
        /// is named for it here. It remains a DataMember and is serialized with the rest.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool CausaleMovimentata
        {
            get { return mCausaleMovimentata; }
            set
            {
                if (mCausaleMovimentata != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMovimentata");
                    mCausaleMovimentata = value;
                    RaiseNotifyPropertyChanged("CausaleMovimentata");
                }
            }
        }

        /// <summary>
        /// RivalsaInCassaAlbo uses the same name for property and column, as does
        /// AbilitaGestioneDateValidita below.
        /// </summary>
        [DataMember]
        [Column(Name = "RivalsaInCassaAlbo")]
        public bool RivalsaInCassaAlbo
        {
            get { return mRivalsaInCassaAlbo; }
            set
            {
                if (mRivalsaInCassaAlbo != value)
                {
                    RaiseNotifyPropertyChanging("RivalsaInCassaAlbo");
                    mRivalsaInCassaAlbo = value;
                    RaiseNotifyPropertyChanged("RivalsaInCassaAlbo");
                }
            }
        }

        [DataMember]
        [Column(Name = "AbilitaGestioneDateValidita")]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        /// <summary>
        /// ContoCassaAlbo, under column CodCassaAlbo, stands apart from PercentualeCassaAlbo;
        /// nothing here requires one when the other is set.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCassaAlbo")]
        public string ContoCassaAlbo
        {
            get { return mContoCassaAlbo; }
            set
            {
                if (mContoCassaAlbo != value)
                {
                    RaiseNotifyPropertyChanging("ContoCassaAlbo");
                    mContoCassaAlbo = value;
                    RaiseNotifyPropertyChanged("ContoCassaAlbo");
                }
            }
        }
    }
}
