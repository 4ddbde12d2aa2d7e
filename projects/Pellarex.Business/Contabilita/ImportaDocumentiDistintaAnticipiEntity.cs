/*
 * Carries the filters, totals and loaded rows of a document selection for a distinta, as a
 * data-contract entity. Nine filter properties carry DataParameter in the Refresh group, several
 * under a different Name: the two scadenza dates, IdAnagrafica, BancaDitta, Partita,
 * TipologiaPagamento, IdDistinta, Divisa and DocumentiEsistenti. The three boolean switches, the
 * four totals and Righe carry no DataParameter. Field-backed properties raise changing, store,
 * then raise changed, and only when the value differs. The four auto-properties (BancheDittaEDI,
 * TipoPresentazione, DataPresentazione, DataDistinta) assign silently. No member derives a total
 * from Righe or from another total.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// DataContractSerializer fills DataMember properties through their setters, so deserializing
    /// runs the comparisons and notifications below for each incoming value that differs from the
    /// field's default.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ImportaDocumentiDistintaAnticipiEntity : AbstractModalEntity
    {
        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind: a value with the same ticks but
        /// a different Kind compares equal, raises nothing and leaves the old Kind stored. An unset
        /// value is DateTime.MinValue.
        /// </summary>
        private DateTime mDallaDataScadenza;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "daData")]
        public DateTime DallaDataScadenza
        {
            get { return mDallaDataScadenza; }
            set
            {
                if (mDallaDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataScadenza");
                    mDallaDataScadenza = value;
                    RaiseNotifyPropertyChanged("DallaDataScadenza");
                }
            }
        }

        /// <summary>
        /// Nothing here checks that AllaDataScadenza is not earlier than DallaDataScadenza; the two
        /// are set independently.
        /// </summary>
        private DateTime mAllaDataScadenza;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "aData")]
        public DateTime AllaDataScadenza
        {
            get { return mAllaDataScadenza; }
            set
            {
                if (mAllaDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataScadenza");
                    mAllaDataScadenza = value;
                    RaiseNotifyPropertyChanged("AllaDataScadenza");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The property name BancaDitta and the DataParameter name IdBancaDitta differ; renaming
        /// the property leaves the parameter name as written but changes the serialized DataMember
        /// name, which defaults to the property name.
        /// </summary>
        private int mBancaDitta;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        /// <summary>
        /// String != compares contents, so an equal string from another instance raises nothing,
        /// while null and the empty string differ and switching between them raises both
        /// notifications; Divisa and DocumentiEsistenti behave the same.
        /// </summary>
        private String mPartita;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public String Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// TipologiaPagamento is an int here, while RigaDocumentiDaAnticipare holds a short under
        /// the same property name.
        /// </summary>
        private int mTipologiaPagamento;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "idTipologia")]
        public int TipologiaPagamento
        {
            get { return mTipologiaPagamento; }
            set
            {
                if (mTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// The three boolean switches default to false and carry no DataParameter.
        /// </summary>
        private bool mSoloDocumentiTotalmenteAperti;
        [DataMember]
        public bool SoloDocumentiTotalmenteAperti
        {
            get { return mSoloDocumentiTotalmenteAperti; }
            set
            {
                if (mSoloDocumentiTotalmenteAperti != value)
                {
                    RaiseNotifyPropertyChanging("SoloDocumentiTotalmenteAperti");
                    mSoloDocumentiTotalmenteAperti = value;
                    RaiseNotifyPropertyChanged("SoloDocumentiTotalmenteAperti");
                }
            }
        }

        private bool mSoloFatture;
        [DataMember]

        public bool SoloFatture
        {
            get { return mSoloFatture; }
            set
            {
                if (mSoloFatture != value)
                {
                    RaiseNotifyPropertyChanging("SoloFatture");
                    mSoloFatture = value;
                    RaiseNotifyPropertyChanged("SoloFatture");
                }
            }
        }

        private bool mConsideraProvvisorie;
        [DataMember]
        public bool ConsideraProvvisorie
        {
            get { return mConsideraProvvisorie; }
            set
            {
                if (mConsideraProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraProvvisorie");
                    mConsideraProvvisorie = value;
                    RaiseNotifyPropertyChanged("ConsideraProvvisorie");
                }
            }
        }

        private int mIdDistinta;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "idDistintaCorrente")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// The four totals are stored values only: assigning Righe does not update them, and none
        /// is derived from another.
        /// </summary>
        private decimal mTotaleSelezioneDistinta;
        [DataMember]
        public decimal TotaleSelezioneDistinta
        {
            get { return mTotaleSelezioneDistinta; }
            set
            {
                if (mTotaleSelezioneDistinta != value)
                {
                    RaiseNotifyPropertyChanging("TotaleSelezioneDistinta");
                    mTotaleSelezioneDistinta = value;
                    RaiseNotifyPropertyChanged("TotaleSelezioneDistinta");
                }
            }
        }

        private decimal mTotaleSelezione;
        [DataMember]
        public decimal TotaleSelezione
        {
            get { return mTotaleSelezione; }
            set
            {
                if (mTotaleSelezione != value)
                {
                    RaiseNotifyPropertyChanging("TotaleSelezione");
                    mTotaleSelezione = value;
                    RaiseNotifyPropertyChanged("TotaleSelezione");
                }
            }
        }

        private decimal mTotaleDistinta;
        [DataMember]
        public decimal TotaleDistinta
        {
            get { return mTotaleDistinta; }
            set
            {
                if (mTotaleDistinta != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDistinta");
                    mTotaleDistinta = value;
                    RaiseNotifyPropertyChanged("TotaleDistinta");
                }
            }
        }

        /// <summary>
        /// The casts to object force a reference comparison, so a different TempTable instance
        /// raises both notifications even with matching content, and reassigning the same instance
        /// raises nothing; changes made inside the held instance pass through no setter here.
        /// </summary>
        private TempTable mRighe;
        [DataMember]
        public TempTable Righe
        {
            get { return mRighe; }
            set
            {
                if ((object)mRighe != (object)value)
                {
                    RaiseNotifyPropertyChanging("Righe");
                    mRighe = value;
                    RaiseNotifyPropertyChanged("Righe");
                }
            }
        }

        private String mDivisa;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Divisa")]
        public String Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        private decimal mTotaleDaChiudere;
        [DataMember]
        public decimal TotaleDaChiudere
        {
            get { return mTotaleDaChiudere; }
            set
            {
                if (mTotaleDaChiudere != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDaChiudere");
                    mTotaleDaChiudere = value;
                    RaiseNotifyPropertyChanged("TotaleDaChiudere");
                }
            }
        }

        private String mDocumentiEsistenti;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DocumentiEsistenti")]
        public String DocumentiEsistenti
        {
            get { return mDocumentiEsistenti; }
            set
            {
                if (mDocumentiEsistenti != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiEsistenti");
                    mDocumentiEsistenti = value;
                    RaiseNotifyPropertyChanged("DocumentiEsistenti");
                }
            }
        }

        /// <summary>
        /// Like TipoPresentazione, DataPresentazione and DataDistinta, this auto-property has no
        /// comparison and raises no notification when set.
        /// </summary>
        [DataMember]
        public BancaDitta BancheDittaEDI { get; set; }

        /// <summary>
        /// Assigns the argument as given, null included, with no comparison or notification; it has
        /// the same effect as setting BancheDittaEDI directly.
        /// </summary>
        public void SetBancheDitta(BancaDitta bancheDittaEDI)
        {
            BancheDittaEDI = bancheDittaEDI;
        }


        [DataMember]
        public TipoPresentazioneAnticipi TipoPresentazione { get; set; }
        [DataMember]
        public DateTime DataPresentazione { get; set; }
        [DataMember]
        public DateTime DataDistinta { get; set; }

    }
}
