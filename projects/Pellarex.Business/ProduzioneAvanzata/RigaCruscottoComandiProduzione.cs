/*
 * Holds one row of a production command dashboard: the command's id, description, type, dates,
 * stand-by flag and outcome, the production order it refers to, two typed document links, a row
 * reference, and the execution date, time and error text. Every property uses the same setter
 * pattern: it compares the new value with the backing field and, only on a real change, raises
 * changing, stores the value, then raises changed. Most properties are serialized under short
 * data-member names rather than their property names, and the Column attribute carries a third
 * name, so wire name, column name and property name can each differ.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
namespace Pellarex.ProduzioneAvanzata
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCruscottoComandiProduzione : AbstractTempTableItem
    {
        #region Private Members

        /// <summary>
        /// Fields start at type defaults: ids and times 0, dates DateTime.MinValue, bools false,
        /// enums their zero value, strings null.
        /// </summary>
        private int mIdComando;
        private string mDescrizione;
        private Pellarex.Enum.TipoComandoProduzione mTipoComandoProduzione;
        private DateTime mDataComando;
        private DateTime mDataRegistrazione;
        private bool mStandBy;
        private Pellarex.Enum.Esito mEsitoComandoProduzione;
        private int mIdDocOrdineProduzione;
        private string mNumeroOrdineProduzione;
        private System.DateTime mDataOrdineProduzione;
        private string mRiferimento;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoLink1;
        private int mIdDocumentoLink1;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoLink2;
        private int mIdDocumentoLink2;
        private int mIdRiga;
        private short mNumeroRiga;
        private DateTime mDataEsecuzione;
        private int mOraEsecuzione;
        private string mErrore;
        #endregion

        #region Properties
        /// <summary>
        /// The wire name is C1, not IdComando; renaming the property leaves payloads unchanged, but
        /// changing Name breaks exchange with any side that still uses the old name.
        /// </summary>
        [DataMember(Name = "C1")]
        [Column(Name = "IdComando")]
        public int IdComando
        {
            get { return mIdComando; }
            set
            {
                if (mIdComando != value)
                {
                    RaiseNotifyPropertyChanging("IdComando");
                    mIdComando = value;
                    RaiseNotifyPropertyChanged("IdComando");
                }
            }
        }

        [DataMember(Name = "C2")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String != compares contents, so assigning equal text raises nothing.
                if(mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Serialized as C3 and tied to column TipoComando, while notifications use
        /// TipoComandoProduzione.
        /// </summary>
        [DataMember(Name = "C3")]
        [Column(Name = "TipoComando")]
        public Pellarex.Enum.TipoComandoProduzione TipoComandoProduzione
        {
            get { return mTipoComandoProduzione; }
            set
            {
                if(mTipoComandoProduzione !=  value)
                {
                    RaiseNotifyPropertyChanging("TipoComandoProduzione");
                    mTipoComandoProduzione = value;
                    RaiseNotifyPropertyChanged("TipoComandoProduzione");
                }
            }
        }

        /// <summary>
        /// Marked Required, but DateTime cannot be null, so an unset value is DateTime.MinValue
        /// rather than missing.
        /// </summary>
        [DataMember(Name = "C4")]
        [Column(Name = "DataComando")]
        [Required]
        public DateTime DataComando
        {
            get { return mDataComando; }
            set
            {
                if(mDataComando != value)
                {
                    RaiseNotifyPropertyChanging("DataComando");
                    mDataComando = value;
                    RaiseNotifyPropertyChanged("DataComando");
                }
            }
        }

        [DataMember(Name = "C5")]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // DateTime != compares ticks only, so a Kind-only difference counts as no change.
                if(mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember(Name = "C6")]
        [Column(Name = "StandBy")]
        public bool StandBy
        {
            get { return mStandBy; }
            set
            {
                if(mStandBy != value)
                {
                    RaiseNotifyPropertyChanging("StandBy");
                    mStandBy = value;
                    RaiseNotifyPropertyChanged("StandBy");
                }
            }
        }

        /// <summary>
        /// Serialized as C7 with column EsitoComando; the enum's zero value applies until an
        /// outcome is set.
        /// </summary>
        [DataMember(Name = "C7")]
        [Column(Name = "EsitoComando")]
        public Pellarex.Enum.Esito EsitoComandoProduzione
        {
            get { return mEsitoComandoProduzione; }
            set
            {
                if(mEsitoComandoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("EsitoComandoProduzione");
                    mEsitoComandoProduzione = value;
                    RaiseNotifyPropertyChanged("EsitoComandoProduzione");
                }
            }
        }

        /// <summary>
        /// Column IdDoc holds the production order document id; the property and notification name
        /// is IdDocOrdineProduzione.
        /// </summary>
        [DataMember(Name = "C8")]
        [Column(Name = "IdDoc")]
        public int IdDocOrdineProduzione
        {
            get { return mIdDocOrdineProduzione; }
            set
            {
                if(mIdDocOrdineProduzione != value)
                {
                    RaiseNotifyPropertyChanging("IdDocOrdineProduzione");
                    mIdDocOrdineProduzione = value;
                    RaiseNotifyPropertyChanged("IdDocOrdineProduzione");
                }
            }
        }

        [DataMember(Name = "C9")]
        [Column(Name = "NumeroOrdine")]
        public string NumeroOrdineProduzione
        {
            get { return mNumeroOrdineProduzione; }
            set
            {
                if(mNumeroOrdineProduzione != value)
                {
                    RaiseNotifyPropertyChanging("NumeroOrdineProduzione");
                    mNumeroOrdineProduzione = value;
                    RaiseNotifyPropertyChanged("NumeroOrdineProduzione");
                }
            }
        }

        [DataMember(Name = "C10")]
        [Column(Name = "DataOrdine")]
        public DateTime DataOrdineProduzione
        {
            get { return mDataOrdineProduzione; }
            set
            {
                if(mDataOrdineProduzione != value)
                {
                    RaiseNotifyPropertyChanging("DataOrdineProduzione");
                    mDataOrdineProduzione = value;
                    RaiseNotifyPropertyChanged("DataOrdineProduzione");
                }
            }
        }

        /// <summary>
        /// The wire name is C15. Data-member names only need to be unique within the contract, so
        /// they need not follow on from C10.
        /// </summary>
        [DataMember(Name = "C15")]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return mRiferimento; }
            set
            {
                if(mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// No Name is given, so this and the other link members are serialized under their property
        /// names. TipoDocumentoLink1 pairs with IdDocumentoLink1.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumentoLink1")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoLink1
        {
            get { return mTipoDocumentoLink1; }
            set
            {
                if(mTipoDocumentoLink1 != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoLink1");
                    mTipoDocumentoLink1 = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoLink1");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDocumentoLink1")]
        public int IdDocumentoLink1
        {
            get { return mIdDocumentoLink1; }
            set
            {
                if(mIdDocumentoLink1 != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoLink1");
                    mIdDocumentoLink1 = value;
                    RaiseNotifyPropertyChanged("IdDocumentoLink1");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoDocumentoLink2")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoLink2
        {
            get { return mTipoDocumentoLink2; }
            set
            {
                if(mTipoDocumentoLink2 != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoLink2");
                    mTipoDocumentoLink2 = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoLink2");
                }
            }
        }

        /// <summary>
        /// Pairs with TipoDocumentoLink2 in the same way.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocumentoLink2")]
        public int IdDocumentoLink2
        {
            get { return mIdDocumentoLink2; }
            set
            {
                if(mIdDocumentoLink2 != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoLink2");
                    mIdDocumentoLink2 = value;
                    RaiseNotifyPropertyChanged("IdDocumentoLink2");
                }
            }
        }

        /// <summary>
        /// Serialized as RI with column IdRiga; it is distinct from NumeroRiga below.
        /// </summary>
        [DataMember(Name = "RI")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if(mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Stored as short, so values above 32767 don't fit; an unchecked cast of 40000 would yield
        /// -25536.
        /// </summary>
        [DataMember(Name = "R3")]
        [Column(Name = "NrRiga")]
        public short NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if(mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        [DataMember(Name = "R4")]
        [Column(Name = "DataEsecuzione")]
        public DateTime DataEsecuzione
        {
            get { return mDataEsecuzione; }
            set
            {
                if(mDataEsecuzione != value)
                {
                    RaiseNotifyPropertyChanging("DataEsecuzione");
                    mDataEsecuzione = value;
                    RaiseNotifyPropertyChanged("DataEsecuzione");
                }
            }
        }

        /// <summary>
        /// Held as an int separate from DataEsecuzione; the setter compares and stores it without
        /// converting or checking its range.
        /// </summary>
        [DataMember(Name = "R5")]
        [Column(Name = "OraEsecuzione")]
        public int OraEsecuzione
        {
            get { return mOraEsecuzione; }
            set
            {
                if(mOraEsecuzione != value)
                {
                    RaiseNotifyPropertyChanging("OraEsecuzione");
                    mOraEsecuzione = value;
                    RaiseNotifyPropertyChanged("OraEsecuzione");
                }
            }
        }

        /// <summary>
        /// Serialized as R6; the setter stores any string, including null.
        /// </summary>
        [DataMember(Name = "R6")]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                if(mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        #endregion

    }
}
