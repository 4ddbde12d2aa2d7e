/*
 * Extends RigaEsplosioneDistintaBaseEntity with the TipoFase, CodiceFase, CentroDiLavoro,
 * Macchina, Operaio, time, cost and flag properties, plus two ids pointing at an originating
 * record. Each property keeps a private field. Only when the value changes does it raise changing,
 * assign, then raise changed, naming itself by a string literal. DataMember gives each property a
 * short serialized name (F1, F2, then F4 to F15), and ColumnAttribute carries a column name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    ///<summary>
    /// RigaEsplosioneFasiDistintaBaseEntity, nessuna descrizione disponibile.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsplosioneFasiDistintaBaseEntity : RigaEsplosioneDistintaBaseEntity
    {

        #region Private fields
        /// <summary>
        /// Backing fields with no initialisers: strings start null, numbers zero, flags false and
        /// TipoFase at its enum's zero value.
        /// </summary>
        private TipoFaseProduzione mTipoFase;
        private string mCodiceFase;
        private string mCentroDiLavoro;
        private string mMacchina;
        private string mOperaio;
        private int mTempoManodopera;
        private int mTempoLavorazione;
        private decimal mCostoManodopera;
        private decimal mCostoLavorazione;
        private decimal mCostoFaseUnitario;
        private bool mCostiOrari;
        private bool mGeneraDettagli;
        private int mIdDistintaOriginale;
        private int mIdRigaDistintaOriginale;
        #endregion



        #region Public properties



        ///<summary>
        /// TipoFase.
        ///</summary>
        [DataMember(Name = "F1")]
        [ColumnAttribute(Name = "TipoFase")]
        public TipoFaseProduzione TipoFase
        {
            // Enum comparison uses the underlying value, so any TipoFaseProduzione value, defined
            // or not, is stored as given.
            get { return mTipoFase; }
            set
            {
                if (mTipoFase != value)
                {
                    // Notifications use string literals rather than nameof, so renaming a property
                    // leaves its notifications under the old name unless these strings are edited
                    // too.
                    RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    RaiseNotifyPropertyChanged("TipoFase");
                }
            }
        }

        ///<summary>
        /// CodiceFase.
        ///</summary>
        [DataMember(Name = "F2")]
        [ColumnAttribute(Name = "CodiceFase")]
        public string CodiceFase
        {
            // The serialized name F2 is set explicitly and does not follow the property name.
            // Changing it changes the data contract, while renaming the property does not.
            get { return mCodiceFase; }
            set
            {
                // String != compares contents, so an equal code built elsewhere raises nothing,
                // while null to "" counts as a change.
                if (mCodiceFase != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        ///<summary>
        /// CentroDiLavoro.
        ///</summary>
        [DataMember(Name = "F4")]
        [ColumnAttribute(Name = "CentroDiLavoro")]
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

        ///<summary>
        /// Macchina.
        ///</summary>
        [DataMember(Name = "F5")]
        [ColumnAttribute(Name = "Macchina")]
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

        ///<summary>
        /// Operaio.
        ///</summary>
        [DataMember(Name = "F6")]
        [ColumnAttribute(Name = "Operaio")]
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

        ///<summary>
        /// TempoManodopera.
        ///</summary>
        [DataMember(Name = "F7")]
        [ColumnAttribute(Name = "TempoManodopera")]
        public int TempoManodopera
        {
            // An int with no range check: zero and negative times are stored as given.
            get { return mTempoManodopera; }
            set
            {
                if (mTempoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("TempoManodopera");
                    mTempoManodopera = value;
                    RaiseNotifyPropertyChanged("TempoManodopera");
                }
            }
        }

        ///<summary>
        /// TempoLavorazione.
        ///</summary>
        [DataMember(Name = "F8")]
        [ColumnAttribute(Name = "TempoLavorazione")]
        public int TempoLavorazione
        {
            get { return mTempoLavorazione; }
            set
            {
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
        }

        ///<summary>
        /// CostoManodopera.
        ///</summary>
        [DataMember(Name = "F9")]
        [ColumnAttribute(Name = "CostoManodopera")]
        public decimal CostoManodopera
        {
            // Decimal equality ignores scale, so going from 5.0m to 5.00m raises no notification.
            get { return mCostoManodopera; }
            set
            {
                if (mCostoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("CostoManodopera");
                    mCostoManodopera = value;
                    RaiseNotifyPropertyChanged("CostoManodopera");
                }
            }
        }

        ///<summary>
        /// CostoLavorazione.
        ///</summary>
        [DataMember(Name = "F10")]
        [ColumnAttribute(Name = "CostoLavorazione")]
        public decimal CostoLavorazione
        {
            get { return mCostoLavorazione; }
            set
            {
                if (mCostoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavorazione");
                    mCostoLavorazione = value;
                    RaiseNotifyPropertyChanged("CostoLavorazione");
                }
            }
        }

        ///<summary>
        /// CostoFaseUnitario.
        ///</summary>
        [DataMember(Name = "F11")]
        [ColumnAttribute(Name = "CostoFaseUnitario")]
        public decimal CostoFaseUnitario
        {
            // Stored as given: this class does not derive it from CostoManodopera or
            // CostoLavorazione.
            get { return mCostoFaseUnitario; }
            set
            {
                if (mCostoFaseUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoFaseUnitario");
                    mCostoFaseUnitario = value;
                    RaiseNotifyPropertyChanged("CostoFaseUnitario");
                }
            }
        }

        ///<summary>
        /// CostiOrari.
        ///</summary>
        [DataMember(Name = "F12")]
        [ColumnAttribute(Name = "CostiOrari")]
        public bool CostiOrari
        {
            // A flag only: nothing in this class rescales the cost or time fields when it changes.
            get { return mCostiOrari; }
            set
            {
                if (mCostiOrari != value)
                {
                    RaiseNotifyPropertyChanging("CostiOrari");
                    mCostiOrari = value;
                    RaiseNotifyPropertyChanged("CostiOrari");
                }
            }
        }

        ///<summary>
        /// GeneraDettagli.
        ///</summary>
        [DataMember(Name = "F13")]
        [ColumnAttribute(Name = "GeneraDettagli")]
        public bool GeneraDettagli
        {
            get { return mGeneraDettagli; }
            set
            {
                if (mGeneraDettagli != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDettagli");
                    mGeneraDettagli = value;
                    RaiseNotifyPropertyChanged("GeneraDettagli");
                }
            }
        }

        ///<summary>
        /// IdDistintaOriginale.
        ///</summary>
        [DataMember(Name = "F14")]
        [ColumnAttribute(Name = "IdDistintaOriginale")]
        public int IdDistintaOriginale
        {
            // Zero when never set, which is indistinguishable here from an explicit id of 0.
            get { return mIdDistintaOriginale; }
            set
            {
                if (mIdDistintaOriginale != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaOriginale");
                    mIdDistintaOriginale = value;
                    RaiseNotifyPropertyChanged("IdDistintaOriginale");
                }
            }
        }

        ///<summary>
        /// IdRiga.
        ///</summary>
        [DataMember(Name = "F15")]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRigaDistintaOriginale
        {
            // Mapped to column IdRiga and serialized as F15, while notifications use the name
            // IdRigaDistintaOriginale, so the three names differ.
            get { return mIdRigaDistintaOriginale; }
            set
            {
                if (mIdRigaDistintaOriginale != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDistintaOriginale");
                    mIdRigaDistintaOriginale = value;
                    RaiseNotifyPropertyChanged("IdRigaDistintaOriginale");
                }
            }
        }

        #endregion



        #region Constructors and destructors

        /// <summary>
        /// Inizializza una nuova istanza di RigaEsplosioneFasiDistintaBaseEntity.
        /// </summary>
		public RigaEsplosioneFasiDistintaBaseEntity()
        {
        }


        #endregion



    }
}
