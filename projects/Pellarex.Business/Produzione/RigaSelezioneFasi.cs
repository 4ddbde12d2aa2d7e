/*
 * Holds the values of one row: link identifiers and a row number, a document number, three dates,
 * a sequence and a row type, text codes for phase, unit, cause, work centre, machine and worker,
 * an int time, three decimal quantities and five flags. Each property is a data-contract member
 * serialized under its property name, and its Column attribute names the column, which for several
 * properties differs from the property name. All setters compare with the field, and only on a
 * difference raise changing, write the field and raise changed, always passing the property name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaSelezioneFasi : AbstractTempTableItem
    {
        #region PRIVATE
        /// <summary>
        /// Each field backs exactly one property below and is written only through that property's
        /// setter, which keeps every write paired with its two notifications.
        /// </summary>
        private int mNrRiga;
        private Int32 mIdDocumentoLink;
        private Int32 mIdRigaLink;
        private string mNumeroDocumento;
        private string mProdottoFinito;
        /// <summary>
        /// Until set, each DateTime field holds DateTime.MinValue, the struct's default, rather
        /// than a null marker.
        /// </summary>
        private DateTime mDataRegistrazioneDocumento;
        private DateTime mDataPresConsegna;
        private int mSequenza;
        /// <summary>
        /// Starts at the zero value of TipoFaseProduzione, which the language allows even when no
        /// named member has that value.
        /// </summary>
        private TipoFaseProduzione mTipoRiga;
        private string mFase;
        private string mDescrizione;
        private DateTime mDataRegistrazione;
        private string mUnitaMisura;
        private string mCodCausaleAvanzamento;
        private string mCentroDiLavoro;
        private string mMacchina;
        private string mOperaio;
        /// <summary>
        /// An int, so the time it holds has no fractional part.
        /// </summary>
        private int mTempoLavorazione;
        /// <summary>
        /// The three quantities are decimal, so base-ten values such as 0.1 are stored exactly.
        /// </summary>
        private decimal mQtaDaLavorare;
        private decimal mQtaLavorata;
        private decimal mQtaDaAvanzare;
        /// <summary>
        /// Five bool flags follow, each starting as false.
        /// </summary>
        private bool mUtilizzaQtaLavorata;
        private bool mTempiLav;
        private bool mCostiLav;
        private bool mTempiMan;
        private bool mCostiMan;
        #endregion

        #region API

        /// <summary>
        /// NrRiga is a plain int with no range check; zero, negative or repeated numbers are stored
        /// as given.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get { return mNrRiga; }

            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// The property is IdDocumentoLink while the attribute names column IdDocLink; renaming the
        /// property changes the serialized member name and the notification name but not the column
        /// name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocLink")]
        public Int32 IdDocumentoLink
        {
            get { return mIdDocumentoLink; }

            set
            {
                if (mIdDocumentoLink != value)
                {
                    // The notifications carry the property name, not the column name from the
                    // attribute.
                    RaiseNotifyPropertyChanging("IdDocumentoLink");
                    mIdDocumentoLink = value;
                    RaiseNotifyPropertyChanged("IdDocumentoLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaLink")]
        public Int32 IdRigaLink
        {
            get { return mIdRigaLink; }

            set
            {
                // IdRigaLink is the only link key here whose column name equals its property name.
                if (mIdRigaLink != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaLink");
                    mIdRigaLink = value;
                    RaiseNotifyPropertyChanged("IdRigaLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }

            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "ProdottoFinito")]
        public string ProdottoFinito
        {
            get { return mProdottoFinito; }

            set
            {
                // ProdottoFinito accepts null, empty or any text, and no trimming or length check
                // happens before the write.
                if (mProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("ProdottoFinito");
                    mProdottoFinito = value;
                    RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        /// <summary>
        /// DataRegistrazioneDocumento and DataRegistrazione further down are separate fields and
        /// columns, so setting one never touches the other.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazioneDocumento")]
        public DateTime DataRegistrazioneDocumento
        {
            get { return mDataRegistrazioneDocumento; }

            set
            {
                // An equal date skips both notifications, whatever source produced the new value.
                if (mDataRegistrazioneDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDocumento");
                    mDataRegistrazioneDocumento = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegna
        {
            get { return mDataPresConsegna; }

            set
            {
                if (mDataPresConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsegna");
                    mDataPresConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }
        }

        [DataMember]
        [Column(Name = "Sequenza")]
        public int Sequenza
        {
            get { return mSequenza; }

            set
            {
                // Like NrRiga, Sequenza is unchecked, so negative or duplicate sequences are kept
                // as given.
                if (mSequenza != value)
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoFaseProduzione TipoRiga
        {
            get { return mTipoRiga; }

            set
            {
                // Enum inequality compares underlying numbers, so assigning a cast integer equal
                // to the stored member raises nothing.
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// The property Fase reads column CodFase, while the notifications still say Fase.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFase")]
        public string Fase
        {
            get { return mFase; }

            set
            {
                if (mFase != value)
                {
                    RaiseNotifyPropertyChanging("Fase");
                    mFase = value;
                    RaiseNotifyPropertyChanged("Fase");
                }
            }
        }

        /// <summary>
        /// Descrizione shares its column name with the property, unlike the phase code above it.
        /// </summary>
        [DataMember]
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
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }

            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// UnitaMisura is bound to column CodUnMis.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }

            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleAvanzamento")]
        public string CodCausaleAvanzamento
        {
            get { return mCodCausaleAvanzamento; }

            set
            {
                if (mCodCausaleAvanzamento != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleAvanzamento");
                    mCodCausaleAvanzamento = value;
                    RaiseNotifyPropertyChanged("CodCausaleAvanzamento");
                }
            }
        }

        /// <summary>
        /// CentroDiLavoro, Macchina and Operaio are bound to columns CodCentro, CodMacchina and
        /// CodOperaio, while their notifications use the property names.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCentro")]
        public string CentroDiLavoro
        {
            get { return mCentroDiLavoro; }

            set
            {
                if (mCentroDiLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiLavoro");
                    mCentroDiLavoro = value;
                    RaiseNotifyPropertyChanged("CentroDiLavoro");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodMacchina")]
        public string Macchina
        {
            get { return mMacchina; }

            set
            {
                if (mMacchina != value)
                {
                    RaiseNotifyPropertyChanging("Macchina");
                    mMacchina = value;
                    RaiseNotifyPropertyChanged("Macchina");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodOperaio")]
        public string Operaio
        {
            get { return mOperaio; }

            set
            {
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging("Operaio");
                    mOperaio = value;
                    RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        [DataMember]
        [Column(Name = "TempoLavorazione")]
        public int TempoLavorazione
        {
            get { return mTempoLavorazione; }

            set
            {
                // A zero time is both the default and what an explicit zero stores, so the two
                // cannot be told apart.
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDaLavorare")]
        public decimal QtaDaLavorare
        {
            get { return mQtaDaLavorare; }

            set
            {
                // Decimal inequality compares numeric value only, so replacing 5.0 with 5.00
                // raises nothing and the field keeps 5.0 with its single decimal digit.
                if (mQtaDaLavorare != value)
                {
                    RaiseNotifyPropertyChanging("QtaDaLavorare");
                    mQtaDaLavorare = value;
                    RaiseNotifyPropertyChanged("QtaDaLavorare");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaLavorata")]
        public decimal QtaLavorata
        {
            get { return mQtaLavorata; }

            set
            {
                // QtaLavorata starts at 0 and, like the other quantities, is written exactly as
                // given, with no rounding in the setter.
                if (mQtaLavorata != value)
                {
                    RaiseNotifyPropertyChanging("QtaLavorata");
                    mQtaLavorata = value;
                    RaiseNotifyPropertyChanged("QtaLavorata");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDaAvanzare")]
        public decimal QtaDaAvanzare
        {
            get { return mQtaDaAvanzare; }

            set
            {
                // No rule here links QtaDaAvanzare to QtaDaLavorare or QtaLavorata; each is set
                // independently, and this class accepts values that exceed the others or are
                // negative.
                if (mQtaDaAvanzare != value)
                {
                    RaiseNotifyPropertyChanging("QtaDaAvanzare");
                    mQtaDaAvanzare = value;
                    RaiseNotifyPropertyChanged("QtaDaAvanzare");
                }
            }
        }

        [DataMember]
        [Column(Name = "UtilizzaQtaLavorata")]
        public bool UtilizzaQtaLavorata
        {
            get { return mUtilizzaQtaLavorata; }

            set
            {
                // UtilizzaQtaLavorata is only stored here, and nothing in this class reads it to
                // choose between the quantities.
                if (mUtilizzaQtaLavorata != value)
                {
                    RaiseNotifyPropertyChanging("UtilizzaQtaLavorata");
                    mUtilizzaQtaLavorata = value;
                    RaiseNotifyPropertyChanged("UtilizzaQtaLavorata");
                }
            }
        }

        [DataMember]
        [Column(Name = "TempiLav")]
        public bool TempiLav
        {
            get { return mTempiLav; }

            set
            {
                // A flag set to its current value raises nothing, so setting true twice notifies
                // only once.
                if (mTempiLav != value)
                {
                    RaiseNotifyPropertyChanging("TempiLav");
                    mTempiLav = value;
                    RaiseNotifyPropertyChanged("TempiLav");
                }
            }
        }

        [DataMember]
        [Column(Name = "CostiLav")]
        public bool CostiLav
        {
            get { return mCostiLav; }

            set
            {
                // CostiLav, TempiMan and CostiMan are independent of TempiLav, and nothing here
                // enforces any combination of them.
                if (mCostiLav != value)
                {
                    RaiseNotifyPropertyChanging("CostiLav");
                    mCostiLav = value;
                    RaiseNotifyPropertyChanged("CostiLav");
                }
            }
        }

        [DataMember]
        [Column(Name = "TempiMan")]
        public bool TempiMan
        {
            get { return mTempiMan; }

            set
            {
                if (mTempiMan != value)
                {
                    RaiseNotifyPropertyChanging("TempiMan");
                    mTempiMan = value;
                    RaiseNotifyPropertyChanged("TempiMan");
                }
            }
        }

        [DataMember]
        [Column(Name = "CostiMan")]
        public bool CostiMan
        {
            get { return mCostiMan; }

            set
            {
                // The last flag, which like the others maps to a column of its own name.
                if (mCostiMan != value)
                {
                    RaiseNotifyPropertyChanging("CostiMan");
                    mCostiMan = value;
                    RaiseNotifyPropertyChanged("CostiMan");
                }
            }
        }
        #endregion
    }
}
