/*
 * Describes one row of document data, derived from AbstractTempTableItem, with fourteen values
 * including TipoDocumento, IdDoc, RagioneSociale, NumeroDocumento, the document and registration
 * dates, several code strings, TotaleDocumento and DivisaDocumento. Each field sits behind a
 * property that raises a changing notification, stores the value and raises a changed
 * notification, only when the new value differs. Every property pairs an explicit DataMember name
 * (R01 to R11, then R13 to R15) with a Column name, so renaming a property changes neither.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    /// <summary>
    /// The serialized names run R01–R11 and then R13–R15. A new member must use a name not already
    /// taken, or it will collide with an existing one.
    /// </summary>
    public class RigaDocumentoDaCancellare : AbstractTempTableItem
    {
        #region Fields
        /// <summary>
        /// Enum field holding its zero value until assigned, compared by value in the setter.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private string mDescrizioneTipoDocumento;
        /// <summary>
        /// Int32 id that stays 0 until assigned. Assigning 0 to a fresh row raises no
        /// notifications.
        /// </summary>
        private Int32 mIdDoc;
        private string mRagioneSociale;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mProprieta;
        private string mProprietaDescrizione;
        private string mClasse;
        private string mBollettario;
        private string mSezionaleIva;
        /// <summary>
        /// Decimal field starting at 0.
        /// </summary>
        private Decimal mTotaleDocumento;
        private string mDivisaDocumento;
        private DateTime mDataRegistrazione;
        #endregion Fields

        #region Properties
        /// <summary>
        /// R01 is tied to the column "TipoDocumento". Both strings must stay stable for existing
        /// payloads and mappings.
        /// </summary>
        [DataMember(Name = "R01")]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// The description is stored independently of TipoDocumento and is not kept in step with it
        /// here.
        /// </summary>
        [DataMember(Name = "R02")]
        [Column(Name = "DescrizioneTipoDocumento")]
        public string DescrizioneTipoDocumento
        {
            get { return mDescrizioneTipoDocumento; }
            set
            {
                if (mDescrizioneTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipoDocumento");
                    mDescrizioneTipoDocumento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipoDocumento");
                }
            }
        }

        /// <summary>
        /// Serialized as R03 and mapped to "IdDoc", the same column the authorization row uses.
        /// </summary>
        [DataMember(Name = "R03")]
        [Column(Name = "IdDoc")]
        public Int32 IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember(Name = "R04")]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String != compares by value. Reassigning an equal string is silent, while null
                // versus empty counts as a change.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember(Name = "R05")]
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

        /// <summary>
        /// DateTime equality compares ticks only. Assigning the same instant with a different
        /// DateTimeKind leaves the old value and Kind in place.
        /// </summary>
        [DataMember(Name = "R06")]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// The property Proprieta is serialized as R07 and mapped to "CodProprieta". Its
        /// description is R08, mapped to "CodProprietaDescrizione".
        /// </summary>
        [DataMember(Name = "R07")]
        [Column(Name = "CodProprieta")]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember(Name = "R08")]
        [Column(Name = "CodProprietaDescrizione")]
        public string ProprietaDescrizione
        {
            get { return mProprietaDescrizione; }
            set
            {
                if (mProprietaDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDescrizione");
                    mProprietaDescrizione = value;
                    RaiseNotifyPropertyChanged("ProprietaDescrizione");
                }
            }
        }

        /// <summary>
        /// Classe and Bollettario map to "CodClasse" and "CodBollettario" under the names R09 and
        /// R10.
        /// </summary>
        [DataMember(Name = "R09")]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember(Name = "R10")]
        [Column(Name = "CodBollettario")]
        public string Bollettario
        {
            get { return mBollettario; }
            set
            {
                if (mBollettario != value)
                {
                    RaiseNotifyPropertyChanging("Bollettario");
                    mBollettario = value;
                    RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        /// <summary>
        /// SezionaleIva is R11, the last name before the sequence resumes at R13.
        /// </summary>
        [DataMember(Name = "R11")]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        /// <summary>
        /// Mapped to "TotDocumento". Decimal equality ignores scale, so replacing 5.0m with 5.00m
        /// is treated as unchanged, keeps 5.0m and fires nothing.
        /// </summary>
        [DataMember(Name = "R13")]
        [Column(Name = "TotDocumento")]
        public Decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        /// <summary>
        /// R14 is tied to the column "CodDivisa". The code is stored as given.
        /// </summary>
        [DataMember(Name = "R14")]
        [Column(Name = "CodDivisa")]
        public string DivisaDocumento
        {
            get { return mDivisaDocumento; }
            set
            {
                if (mDivisaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DivisaDocumento");
                    mDivisaDocumento = value;
                    RaiseNotifyPropertyChanged("DivisaDocumento");
                }
            }
        }

        /// <summary>
        /// R15 maps to "DataRegistrazione". It is not compared with DataDocumento anywhere in this
        /// class.
        /// </summary>
        [DataMember(Name = "R15")]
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
        #endregion Properties

    }
}
