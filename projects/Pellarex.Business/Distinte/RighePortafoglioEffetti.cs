/*
 * Holds one row of a temporary per-bank summary used when building distinte. It carries the bank
 * id, name, account number and ABI/CAB codes, the days before an unpaid item returns, the credit
 * line and its used part, the commitment cap, and expense amounts. Each value sits in a private
 * field behind a DataMember property mapped by a Column attribute to a table column. Setters store
 * and notify only when the new value differs from the field: they call
 * RaiseNotifyPropertyChanging, assign, then call RaiseNotifyPropertyChanged with the property
 * name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Temp table di riepilogo castelletti ed impegni per distinte
    /// </summary>
    [DataContract( Namespace = "http://www.pellarex.it/entity" )]
    public class RighePortafoglioEffetti : AbstractTempTableItem
    {
        #region Fields
        /// <summary>
        /// mIdBanca is a short, covering -32768 to 32767. An int bank id of 40000 needs a cast, and
        /// in an unchecked context it wraps to -25536.
        /// </summary>
        private short mIdBanca;
        private int mNroGiorniRitornoInsoluto;
        /// <summary>
        /// The five amounts are decimals and default to zero, so an unfilled row reports a credit
        /// line, commitment and expenses of 0.
        /// </summary>
        private decimal mCastellettoBanca;
        private decimal mCastellettoUtilizzatoBancaPrincipale;
        private decimal mImpegno;
        private decimal mSpesePresentazione;
        private decimal mSpeseInsoluto;
        private string mBanca;
        private string mNumeroCc;
        private string mAbi;
        private string mCab;
        #endregion

        #region Public constructors

        /// <remarks/>
        public RighePortafoglioEffetti()
        {
        }

        #endregion

        #region Public properties
        /// <summary>
        /// ID banca
        /// </summary>
        [DataMember]
        [Column( Name = "IdBanca" )]
        public short IdBanca
        {
            get
            {
                return mIdBanca;
            }
            set
            {
                if ( mIdBanca != value )
                {
                    RaiseNotifyPropertyChanging( "IdBanca" );
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged( "IdBanca" );
                }
            }
        }

        /// <summary>
        /// Numero di giorni tra la presentazione della distinta e il ritorno dell'insoluto
        /// </summary>
        [DataMember]
        [Column( Name = "NroGiorniRitornoInsoluto" )]
        public int NroGiorniRitornoInsoluto
        {
            get
            {
                return mNroGiorniRitornoInsoluto;
            }
            set
            {
                // The day count is a plain int with no range check. Zero and negative values are
                // stored as given.
                if ( mNroGiorniRitornoInsoluto != value )
                {
                    RaiseNotifyPropertyChanging( "NroGiorniRitornoInsoluto" );
                    mNroGiorniRitornoInsoluto = value;
                    RaiseNotifyPropertyChanged( "NroGiorniRitornoInsoluto" );
                }
            }
        }

        /// <summary>
        /// Castelletto della banca
        /// </summary>
        [DataMember]
        [Column( Name = "CastellettoBanca" )]
        public decimal CastellettoBanca
        {
            get
            {
                return mCastellettoBanca;
            }
            set
            {
                if ( mCastellettoBanca != value )
                {
                    RaiseNotifyPropertyChanging( "CastellettoBanca" );
                    mCastellettoBanca = value;
                    RaiseNotifyPropertyChanged( "CastellettoBanca" );
                }
            }
        }

        /// <summary>
        /// Castelletto utilizzato da banca principale
        /// </summary>
        [DataMember]
        [Column( Name = "CastellettoUtilizzBancaPrinc" )]
        public decimal CastellettoUtilizzatoBancaPrincipale
        {
            get
            {
                return mCastellettoUtilizzatoBancaPrincipale;
            }
            set
            {
                if ( mCastellettoUtilizzatoBancaPrincipale != value )
                {
                    // The column name is shortened to CastellettoUtilizzBancaPrinc, while
                    // notifications use the full property name. A rename must update the Column
                    // attribute and these literals separately.
                    RaiseNotifyPropertyChanging( "CastellettoUtilizzatoBancaPrincipale" );
                    mCastellettoUtilizzatoBancaPrincipale = value;
                    RaiseNotifyPropertyChanged( "CastellettoUtilizzatoBancaPrincipale" );
                }
            }
        }

        /// <summary>
        /// Valore massimo di impegno sulla nuova distinta (al netto dell'impegno precedente)
        /// </summary>
        [DataMember]
        [Column( Name = "Impegno" )]
        public decimal Impegno
        {
            get
            {
                return mImpegno;
            }
            set
            {
                // Decimal equality ignores scale, so replacing 1000.0 with 1000.00 is treated as
                // no change and the old value stays.
                if ( mImpegno != value )
                {
                    RaiseNotifyPropertyChanging( "Impegno" );
                    mImpegno = value;
                    RaiseNotifyPropertyChanged( "Impegno" );
                }
            }
        }

        /// <summary>
        /// Spese di presentazione distinta massime
        /// </summary>
        [DataMember]
        [Column( Name = "SpesePresentazione" )]
        public decimal SpesePresentazione
        {
            get
            {
                return mSpesePresentazione;
            }
            set
            {
                if ( mSpesePresentazione != value )
                {
                    RaiseNotifyPropertyChanging( "SpesePresentazione" );
                    mSpesePresentazione = value;
                    RaiseNotifyPropertyChanged( "SpesePresentazione" );
                }
            }
        }

        /// <summary>
        /// Spese di ritorno insoluto
        /// </summary>
        [DataMember]
        [Column( Name = "SpeseInsoluto" )]
        public decimal SpeseInsoluto
        {
            get
            {
                return mSpeseInsoluto;
            }
            set
            {
                if ( mSpeseInsoluto != value )
                {
                    RaiseNotifyPropertyChanging( "SpeseInsoluto" );
                    mSpeseInsoluto = value;
                    RaiseNotifyPropertyChanged( "SpeseInsoluto" );
                }
            }
        }

        /// <summary>
        /// Denominazione della banca
        /// </summary>
        [DataMember]
        [Column( Name = "Banca" )]
        public string Banca
        {
            get
            {
                return mBanca;
            }
            set
            {
                // String comparison is ordinal and case-sensitive, so a bank name differing only
                // in letter case counts as a change and is announced.
                if ( mBanca != value )
                {
                    RaiseNotifyPropertyChanging( "Banca" );
                    mBanca = value;
                    RaiseNotifyPropertyChanged( "Banca" );
                }
            }
        }

        /// <summary>
        /// Numero di conto corrente
        /// </summary>
        [DataMember]
        [Column( Name = "NumeroCc" )]
        public string NumeroCc
        {
            get
            {
                return mNumeroCc;
            }
            set
            {
                // Account numbers are kept as text, so leading zeros as in "000123" survive. Since
                // comparison is ordinal, "000123" and "123" are different values.
                if ( mNumeroCc != value )
                {
                    RaiseNotifyPropertyChanging( "NumeroCc" );
                    mNumeroCc = value;
                    RaiseNotifyPropertyChanged( "NumeroCc" );
                }
            }
        }

        /// <summary>
        /// Codice ABI
        /// </summary>
        [DataMember]
        [Column( Name = "Abi" )]
        public string Abi
        {
            get
            {
                return mAbi;
            }
            set
            {
                // ABI and CAB are stored as text, with no length or digit check in the setter. Any
                // string, null included, is accepted.
                if ( mAbi != value )
                {
                    RaiseNotifyPropertyChanging( "Abi" );
                    mAbi = value;
                    RaiseNotifyPropertyChanged( "Abi" );
                }
            }
        }

        /// <summary>
        /// Codice CAB
        /// </summary>
        [DataMember]
        [Column( Name = "Cab" )]
        public string Cab
        {
            get
            {
                return mCab;
            }
            set
            {
                // As everywhere in this class, an equal value returns without raising either
                // notification, so repeated assignments of the same CAB do nothing.
                if ( mCab != value )
                {
                    RaiseNotifyPropertyChanging( "Cab" );
                    mCab = value;
                    RaiseNotifyPropertyChanged( "Cab" );
                }
            }
        }
        #endregion
    }
}
