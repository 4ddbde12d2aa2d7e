/*
 * Holds a document header keyed by IdPrimaNota for the counterparty dashboard. It extends
 * TestaDocumentoCommonCruscottoControparte with reference, protocol, a provisional flag, Partita,
 * SezionaleIva, currency, three totals, TipoRegIva and Commessa. IdDocumento and DataRegistrazione
 * override base members, with private fields here and their own Column names. Each setter returns
 * early when the value is unchanged; otherwise it wraps the write between the inherited changing
 * and changed notifications, so listeners see the old value first and the new value after. No
 * property validates or derives another, and the three totals in particular are independent
 * fields.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaPNDocumentoCruscottoControparte : TestaDocumentoCommonCruscottoControparte
    {
        /// <summary>
        /// Mapped to IdPrimaNota, the same column name TestaScadenzeCruscottoControparte uses for
        /// its IdDocumento. The value lives in this class's own field, not in the base.
        /// </summary>
        private int mIdDocumento;
        [DataMember(Name = "TPN01")]
        [Column(Name = "IdPrimaNota")]
        public override int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }

        /// <summary>
        /// The DateTime comparison looks at ticks only, so reassigning an equal value with a
        /// different Kind neither notifies nor replaces the stored Kind.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember(Name = "TPN02")]
        [Column(Name = "DataRegistrazione")]
        public override DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazione));
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(DataRegistrazione));
                }
            }
        }

        private string mRiferimento;
        [DataMember(Name = "TPN03")]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get
            {
                return mRiferimento;
            }
            set
            {
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Riferimento));
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged(nameof(Riferimento));
                }
            }
        }

        /// <summary>
        /// Protocollo is a plain int with no range or uniqueness check, and it reads 0 until
        /// assigned.
        /// </summary>
        private int mProtocollo;
        [DataMember(Name = "TPN04")]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Protocollo));
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged(nameof(Protocollo));
                }
            }
        }

        /// <summary>
        /// For bool the guard means only a flip between true and false raises notifications. A new
        /// instance starts at false.
        /// </summary>
        private bool mProvvisoria;
        [DataMember(Name = "TPN05")]
        [Column(Name = "Provvisoria")]
        public bool Provvisoria
        {
            get
            {
                return mProvvisoria;
            }
            set
            {
                if (mProvvisoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Provvisoria));
                    mProvvisoria = value;
                    RaiseNotifyPropertyChanged(nameof(Provvisoria));
                }
            }
        }

        private string mPartita;
        [DataMember(Name = "TPN06")]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return mPartita;
            }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Partita));
                    mPartita = value;
                    RaiseNotifyPropertyChanged(nameof(Partita));
                }
            }
        }

        /// <summary>
        /// The property Sezionale is mapped to the column name SezionaleIva, so anything that
        /// matches by column name must use the Column text, not the property name.
        /// </summary>
        private string mSezionale;
        [DataMember(Name = "TPN07")]
        [Column(Name = "SezionaleIva")]
        public string Sezionale
        {
            get
            {
                return mSezionale;
            }
            set
            {
                if (mSezionale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sezionale));
                    mSezionale = value;
                    RaiseNotifyPropertyChanged(nameof(Sezionale));
                }
            }
        }

        private string mDivisa;
        [DataMember(Name = "TPN08")]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get
            {
                return mDivisa;
            }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Divisa));
                    mDivisa = value;
                    RaiseNotifyPropertyChanged(nameof(Divisa));
                }
            }
        }

        /// <summary>
        /// The three totals are not cross-checked. With TotaleImponibile 100 and TotaleImposta 22,
        /// TotaleDocumento is not forced to 122 and keeps whatever was assigned.
        /// </summary>
        private decimal mTotaleImponibile;
        [DataMember(Name = "TPN09")]
        [Column(Name = "TotImponibile")]
        public decimal TotaleImponibile
        {
            get
            {
                return mTotaleImponibile;
            }
            set
            {
                if (mTotaleImponibile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleImponibile));
                    mTotaleImponibile = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleImponibile));
                }
            }
        }

        private decimal mTotaleImposta;
        [DataMember(Name = "TPN10")]
        [Column(Name = "TotImposta")]
        public decimal TotaleImposta
        {
            get
            {
                return mTotaleImposta;
            }
            set
            {
                if (mTotaleImposta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleImposta));
                    mTotaleImposta = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleImposta));
                }
            }
        }

        private decimal mTotaleDocumento;
        [DataMember(Name = "TPN11")]
        [Column(Name = "TotDocumento")]
        public decimal TotaleDocumento
        {
            get
            {
                return mTotaleDocumento;
            }
            set
            {
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleDocumento));
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleDocumento));
                }
            }
        }

        /// <summary>
        /// TipoRegistroIva is an int with no range check, and this class gives no meaning to its
        /// values.
        /// </summary>
        private int mTipoRegistroIva;
        [DataMember(Name = "TPN12")]
        [Column(Name = "TipoRegIva")]
        public int TipoRegistroIva
        {
            get
            {
                return mTipoRegistroIva;
            }
            set
            {
                if (mTipoRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRegistroIva));
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRegistroIva));
                }
            }
        }

        /// <summary>
        /// Commessa uses the same CodCommessa column name as the TestaDocumentoMagazzino header,
        /// and its guard uses the same ordinal string comparison.
        /// </summary>
        private string mCommessa;
        [DataMember(Name = "TPN13")]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Commessa));
                    mCommessa = value;
                    RaiseNotifyPropertyChanged(nameof(Commessa));
                }
            }
        }
   }
}
