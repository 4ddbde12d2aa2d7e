/*
 * Holds one row of an association table. It carries the keys IdBilancio, IdRigaBilancio and
 * NumeroRiga, the fields Conto1 and Conto2, three values typed from Pellarex.Enum, three
 * descriptive strings and a Comparato flag. It also has a second set of keys prefixed Old. It is
 * sealed and derives from AbstractUpdatableEntity rather than the AbstractCardEntity used by the
 * other tables here. Every property keeps a private backing field, and its setter raises changing,
 * writes the field, then raises changed, only when the new value differs. No validation override
 * is present, so this class adds no validation messages.
 */
using System;
using System.Runtime.Serialization;

using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Sealed, so no subclass can add a validation override or extra members to this row type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaAbbinamentoRiclassificazioneBilancio : AbstractUpdatableEntity
    {
        /// <summary>
        /// Empty constructor: numeric keys start at 0, strings at null, Comparato at false and the
        /// typed fields at their type's default value.
        /// </summary>
        public RigaAbbinamentoRiclassificazioneBilancio()
        {
            
        }

        #region Proprietą di RigaAbbinamentoRiclassificazioneBilancioEntity

        #region IdBilancio

        /// <summary>
        /// Int16 holds only -32768 to 32767. The matching OldIdBilancio is an int, so moving a
        /// value from the Old field into this one needs an explicit cast.
        /// </summary>
        private Int16 mIdBilancio;
        [DataMember, Column(Name = "IdBilancio")]
        public Int16 IdBilancio
        {
            get { return mIdBilancio; }
            set
            {
                // Numeric != compares values, so assigning 5 over 5 raises no notification and
                // leaves the field untouched.
                if (mIdBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBilancio");
                    mIdBilancio = value;
                    this.RaiseNotifyPropertyChanged("IdBilancio");
                }
            }
        }

        #endregion

        #region IdRigaBilancio

        /// <summary>
        /// Same Int16 pattern as IdBilancio, with OldIdRigaBilancio as its int counterpart.
        /// </summary>
        private Int16 mIdRigaBilancio;
        [DataMember, Column(Name = "IdRigaBilancio")]
        public Int16 IdRigaBilancio
        {
            get { return mIdRigaBilancio; }
            set
            {
                if (mIdRigaBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaBilancio");
                    mIdRigaBilancio = value;
                    this.RaiseNotifyPropertyChanged("IdRigaBilancio");
                }
            }
        }

        #endregion

        #region NumeroRiga

        private Int16 mNumeroRiga;
        /// <summary>
        /// The column name is NrRiga, not NumeroRiga, while the notification names still use
        /// NumeroRiga.
        /// </summary>
        [DataMember, Column(Name = "NrRiga")]
        public Int16 NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        #endregion

        #region Conto1
        /// <summary>
        /// Free text with no length check or Required mark. Conto2 below follows the same pattern
        /// with no rule tying the two together.
        /// </summary>
        private string mConto1;
        [DataMember, Column(Name = "Conto1")]
        public string Conto1
        {
            get { return mConto1; }
            set
            {
                if (mConto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto1");
                    mConto1 = value;
                    this.RaiseNotifyPropertyChanged("Conto1");
                }
            }
        }
        #endregion

        #region Conto2

        private string mConto2;
        [DataMember, Column(Name = "Conto2")]
        public string Conto2
        {
            get { return mConto2; }
            set
            {
                if (mConto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto2");
                    mConto2 = value;
                    this.RaiseNotifyPropertyChanged("Conto2");
                }
            }
        }

        #endregion

        #region Segno

        /// <summary>
        /// The property shares its name with its type from Pellarex.Enum. The value is compared
        /// with != before anything is raised.
        /// </summary>
        private Segno mSegno;
        [DataMember, Column(Name = "Segno")]
        public Segno Segno
        {
            get { return mSegno; }
            set
            {
                if (mSegno != value)
                {
                    this.RaiseNotifyPropertyChanging("Segno");
                    mSegno = value;
                    this.RaiseNotifyPropertyChanged("Segno");
                }
            }
        }

        #endregion

        #region TipoValore

        /// <summary>
        /// The property is named TipoValore but typed SezioneBilancio, and the column name matches
        /// the property name.
        /// </summary>
        private SezioneBilancio mTipoValore;
        [DataMember, Column(Name = "TipoValore")]
        public SezioneBilancio TipoValore
        {
            get { return mTipoValore; }
            set
            {
                if (mTipoValore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoValore");
                    mTipoValore = value;
                    this.RaiseNotifyPropertyChanged("TipoValore");
                }
            }
        }

        #endregion

        #region SommaConti

        /// <summary>
        /// Until assigned, this holds the default value of TipoBilancioRiclassificatoSommaConto,
        /// and assigning that same default raises nothing.
        /// </summary>
        private TipoBilancioRiclassificatoSommaConto mSommaConti;
        [DataMember, Column(Name = "SommaConti")]
        public TipoBilancioRiclassificatoSommaConto SommaConti
        {
            get { return mSommaConti; }
            set
            {
                if (mSommaConti != value)
                {
                    this.RaiseNotifyPropertyChanging("SommaConti");
                    mSommaConti = value;
                    this.RaiseNotifyPropertyChanged("SommaConti");
                }
            }
        }

        #endregion

        #region CodiceTree

        private string mCodiceTree;

        /// <summary>
        /// This is the only property here marked IgnorePropertyInXML besides DataMember and Column.
        /// Its setter calls the notification methods without this., which calls the same inherited
        /// methods.
        /// </summary>
        [DataMember, Column(Name = "CodiceTree"), IgnorePropertyInXML]
        public string CodiceTree
        {
            get { return mCodiceTree; }
            set
            {
                if (mCodiceTree != value)
                {
                    RaiseNotifyPropertyChanging("CodiceTree");
                    mCodiceTree = value;
                    RaiseNotifyPropertyChanged("CodiceTree");
                }
            }
        }

        #endregion

        #region Descrizione
        /// <summary>
        /// Unlike the card entities in this folder, Descrizione here carries no Required mark and
        /// no check, so null or blank text is accepted by this class.
        /// </summary>
        private string mDescrizione;
        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion

        #region DescrizioneVoce
        private string mDescrizioneVoce;
        [DataMember, Column(Name = "DescrizioneVoce")]
        public string DescrizioneVoce
        {
            get { return mDescrizioneVoce; }
            set
            {
                if (mDescrizioneVoce != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneVoce");
                    mDescrizioneVoce = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneVoce");
                }
            }
        }
        #endregion

        #region TassonomiaXBRL
        /// <summary>
        /// Stored as plain text with no length or format check in this class.
        /// </summary>
        private string mTassonomiaXBRL;
        [DataMember, Column(Name = "TassonomiaXBRL")]
        public string TassonomiaXBRL
        {
            get { return mTassonomiaXBRL; }
            set
            {
                if (mTassonomiaXBRL != value)
                {
                    this.RaiseNotifyPropertyChanging("TassonomiaXBRL");
                    mTassonomiaXBRL = value;
                    this.RaiseNotifyPropertyChanged("TassonomiaXBRL");
                }
            }
        }
        #endregion
        
        #region Comparato
        /// <summary>
        /// Flag that reads false until set, compared like the other properties before notifications
        /// are raised.
        /// </summary>
        private bool mComparato;
        [DataMember, Column(Name = "Comparato")]
        public bool Comparato
        {
            get { return mComparato; }
            set
            {
                if (mComparato != value)
                {
                    this.RaiseNotifyPropertyChanging("Comparato");
                    mComparato = value;
                    this.RaiseNotifyPropertyChanged("Comparato");
                }
            }
        }
        #endregion

        #region OldIdBilancio
        /// <summary>
        /// The Old keys are int while the current keys are Int16. For example, 40000 fits in
        /// OldIdBilancio but would not fit in IdBilancio.
        /// </summary>
        private int mOldIdBilancio;
        [DataMember, Column(Name = "OldIdBilancio")]
        public int OldIdBilancio
        {
            get { return mOldIdBilancio; }
            set
            {
                if (mOldIdBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("OldIdBilancio");
                    mOldIdBilancio = value;
                    this.RaiseNotifyPropertyChanged("OldIdBilancio");
                }
            }
        }
        #endregion

        #region OldIdRigaBilancio
        private int mOldIdRigaBilancio;
        [DataMember, Column(Name = "OldIdRigaBilancio")]
        public int OldIdRigaBilancio
        {
            get { return mOldIdRigaBilancio; }
            set
            {
                if (mOldIdRigaBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("OldIdRigaBilancio");
                    mOldIdRigaBilancio = value;
                    this.RaiseNotifyPropertyChanged("OldIdRigaBilancio");
                }
            }
        }
        #endregion

        #region OldRiga
        /// <summary>
        /// The region is named OldRiga, but the property and column use OldNrRiga, matching the
        /// NrRiga column behind NumeroRiga.
        /// </summary>
        private int mOldNrRiga;
        [DataMember, Column(Name = "OldNrRiga")]
        public int OldNrRiga
        {
            get { return mOldNrRiga; }
            set
            {
                if (mOldNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("OldNrRiga");
                    mOldNrRiga = value;
                    this.RaiseNotifyPropertyChanged("OldNrRiga");
                }
            }
        }
        #endregion


        #endregion
    }
}
