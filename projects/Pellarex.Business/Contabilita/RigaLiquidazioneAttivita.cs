/*
 * Holds one settlement row as a data-contract entity with twenty-nine backing fields, each behind
 * a property with the same guarded setter. The setter compares the new value with the field and,
 * only if they differ, raises the changing notification with the property's name, stores the
 * value, then raises the changed notification. Strings, ints, shorts and decimals are all handled
 * this way. No property computes or adjusts another, so totals, rounded values and carry-overs
 * must be worked out and assigned by callers. Every property is a DataMember, and in several
 * places the Column name differs from the property name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = @"http://schemas.example/entity")]
    public class RigaLiquidazioneAttivita : AbstractUpdatableEntity
    {
        /// <summary>
        /// Each field is the only store for its property; writing a field directly, even inside the
        /// class, skips both notifications.
        /// </summary>
        private string mCodAttivita;
        private int mIdLiquidazione;
        private int mIdRiga;
        private short mAnno;
        private short mPeriodo;
        private string mDescrizione;
        /// <summary>
        /// Every decimal field starts at 0 when the object is created, so an amount that was never
        /// assigned reads as zero, not as missing.
        /// </summary>
        private decimal mIvaVendite;
        private decimal mIvaVenditeArr;
        private decimal mIvaCorrispettivi;
        private decimal mIvaAcquisti;
        private decimal mIvaAcquistiArr;
        private decimal mIVAProrata;
        private decimal mPercProrata;
        private decimal mAcconto;
        private short mLinkAcconto;
        private string mSaldo;
        /// <summary>
        /// This field backs IvaLiquidazioneArr, not a property named LiquidazioneArr, so searching
        /// by property name will not find it.
        /// </summary>
        private decimal mLiquidazione;
        private decimal mLiquidazioneArr;
        private decimal mIVAProrataProv;
        private decimal mProRataDefinitivo;
        private decimal mConguaglioProRata;
        private decimal mIvaVentilazione;
        private decimal mDDTEmessiNonFatturati;
        private decimal mImpostaCreditoAccontoAnalitico;
        private decimal mImpostaDebitoAccontoAnalitico;
        private decimal mAccontoAnalitico;
        private decimal mLiquidazioneAnalitico;
        private decimal mRiportoPrec;
        private decimal mRiportoPeriodoPrecedenteAnalitico;

        /// <summary>
        /// CodAttivita and Descrizione are strings compared by value, so assigning an equal string
        /// raises nothing, and null to null is also no change.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAttivita")]
        public String CodAttivita
        {
            get { return mCodAttivita; }
            set
            {
                // The changing event is raised before the field is written, so a changing handler
                // still reads the old value through the getter, while a changed handler reads the
                // new one.
                if (mCodAttivita != value)
                {
                    RaiseNotifyPropertyChanging("CodAttivita");
                    mCodAttivita = value;
                    RaiseNotifyPropertyChanged("CodAttivita");
                }
            }
        }

        /// <summary>
        /// IdLiquidazione and IdRiga are plain ints that read 0 until assigned; nothing in this
        /// class checks them against other rows.
        /// </summary>
        [DataMember]
        [Column(Name = "IdLiquidazione")]
        public int IdLiquidazione
        {
            get { return mIdLiquidazione; }
            set
            {
                if (mIdLiquidazione != value)
                {
                    RaiseNotifyPropertyChanging("IdLiquidazione");
                    mIdLiquidazione = value;
                    RaiseNotifyPropertyChanged("IdLiquidazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Anno and Periodo are shorts, so a caller narrowing an int must keep it within 32767:
        /// unchecked, 40000 wraps to -25536, and in a checked context the cast throws.
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        [Column(Name = "Periodo")]
        public short Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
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

        /// <summary>
        /// For IvaVendite, IvaVenditeArr, IvaCorrispettivi, IvaAcquisti and IvaAcquistiArr, the
        /// columns use an uppercase IVA prefix while the properties and their notifications use
        /// Iva. Case-sensitive mappings need the column spelling, and listeners need the property
        /// spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVendite")]
        public decimal IvaVendite
        {
            get { return mIvaVendite; }
            set
            {
                if (mIvaVendite != value)
                {
                    RaiseNotifyPropertyChanging("IvaVendite");
                    mIvaVendite = value;
                    RaiseNotifyPropertyChanged("IvaVendite");
                }
            }
        }

        /// <summary>
        /// IvaVenditeArr and IvaVendite are independent fields: setting one leaves the other as it
        /// was, so any rounded figure must be computed by the caller and assigned here.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVenditeArr")]
        public decimal IvaVenditeArr
        {
            get { return mIvaVenditeArr; }
            set
            {
                if (mIvaVenditeArr != value)
                {
                    RaiseNotifyPropertyChanging("IvaVenditeArr");
                    mIvaVenditeArr = value;
                    RaiseNotifyPropertyChanged("IvaVenditeArr");
                }
            }
        }

        [DataMember]
        [Column(Name = "IVACorrispettivi")]
        public decimal IvaCorrispettivi
        {
            get { return mIvaCorrispettivi; }
            set
            {
                if (mIvaCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging("IvaCorrispettivi");
                    mIvaCorrispettivi = value;
                    RaiseNotifyPropertyChanged("IvaCorrispettivi");
                }
            }
        }

        [DataMember]
        [Column(Name = "IVAAcquisti")]
        public decimal IvaAcquisti
        {
            get { return mIvaAcquisti; }
            set
            {
                if (mIvaAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("IvaAcquisti");
                    mIvaAcquisti = value;
                    RaiseNotifyPropertyChanged("IvaAcquisti");
                }
            }
        }

        /// <summary>
        /// As with the sales pair, IvaAcquistiArr is not refreshed when IvaAcquisti changes; both
        /// must be assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAAcquistiArr")]
        public decimal IvaAcquistiArr
        {
            get { return mIvaAcquistiArr; }
            set
            {
                if (mIvaAcquistiArr != value)
                {
                    RaiseNotifyPropertyChanging("IvaAcquistiArr");
                    mIvaAcquistiArr = value;
                    RaiseNotifyPropertyChanged("IvaAcquistiArr");
                }
            }
        }

        [DataMember]
        [Column(Name = "IVAProrata")]
        public decimal IVAProrata
        {
            get { return mIVAProrata; }
            set
            {
                if (mIVAProrata != value)
                {
                    RaiseNotifyPropertyChanging("IVAProrata");
                    mIVAProrata = value;
                    RaiseNotifyPropertyChanged("IVAProrata");
                }
            }
        }

        /// <summary>
        /// PercProrata is stored exactly as given with no range check, so the same share could be
        /// held as 80 or 0.80 depending on the code that fills it.
        /// </summary>
        [DataMember]
        [Column(Name = "PercProrata")]
        public decimal PercProrata
        {
            get { return mPercProrata; }
            set
            {
                // Decimal comparison ignores scale: assigning 80.00 when 80.0 is stored raises no
                // events and keeps the old scale, which shows if the value is later formatted.
                if (mPercProrata != value)
                {
                    RaiseNotifyPropertyChanging("PercProrata");
                    mPercProrata = value;
                    RaiseNotifyPropertyChanged("PercProrata");
                }
            }
        }

        [DataMember]
        [Column(Name = "Acconto")]
        public decimal Acconto
        {
            get { return mAcconto; }
            set
            {
                if (mAcconto != value)
                {
                    RaiseNotifyPropertyChanging("Acconto");
                    mAcconto = value;
                    RaiseNotifyPropertyChanged("Acconto");
                }
            }
        }

        /// <summary>
        /// LinkAcconto is a short, unlike the decimal Acconto, and no code here ties the two
        /// together.
        /// </summary>
        [DataMember]
        [Column(Name = "LinkAcconto")]
        public short LinkAcconto
        {
            get { return mLinkAcconto; }
            set
            {
                if (mLinkAcconto != value)
                {
                    RaiseNotifyPropertyChanging("LinkAcconto");
                    mLinkAcconto = value;
                    RaiseNotifyPropertyChanged("LinkAcconto");
                }
            }
        }

        /// <summary>
        /// Saldo is a string, not an amount, and like the other strings it is compared by value.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo")]
        public String Saldo
        {
            get { return mSaldo; }
            set
            {
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Liquidazione")]
        public decimal Liquidazione
        {
            get { return mLiquidazione; }
            set
            {
                // Liquidazione and IvaLiquidazioneArr are stored separately, and neither setter
                // updates the other.
                if (mLiquidazione != value)
                {
                    RaiseNotifyPropertyChanging("Liquidazione");
                    mLiquidazione = value;
                    RaiseNotifyPropertyChanged("Liquidazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IVALIquidazioneArr")]
        public decimal IvaLiquidazioneArr
        {
            get { return mLiquidazioneArr; }
            set
            {
                if (mLiquidazioneArr != value)
                {
                    RaiseNotifyPropertyChanging("IvaLiquidazioneArr");
                    mLiquidazioneArr = value;
                    RaiseNotifyPropertyChanged("IvaLiquidazioneArr");
                }
            }
        }

        /// <summary>
        /// The column has a second v, IVAProrataProvv, while the property and its notification use
        /// IVAProrataProv.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAProrataProvv")]
        public decimal IVAProrataProv
        {
            get { return mIVAProrataProv; }
            set
            {
                if (mIVAProrataProv != value)
                {
                    RaiseNotifyPropertyChanging("IVAProrataProv");
                    mIVAProrataProv = value;
                    RaiseNotifyPropertyChanged("IVAProrataProv");
                }
            }
        }

        [DataMember]
        [Column(Name = "ProRataDefinitivo")]
        public decimal ProRataDefinitivo
        {
            get { return mProRataDefinitivo; }
            set
            {
                if (mProRataDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("ProRataDefinitivo");
                    mProRataDefinitivo = value;
                    RaiseNotifyPropertyChanged("ProRataDefinitivo");
                }
            }
        }

        /// <summary>
        /// The column ConguaglioProrata has a lowercase r, while the property and notification use
        /// ConguaglioProRata with an uppercase one.
        /// </summary>
        [DataMember]
        [Column(Name = "ConguaglioProrata")]
        public decimal ConguaglioProRata
        {
            get { return mConguaglioProRata; }
            set
            {
                if (mConguaglioProRata != value)
                {
                    RaiseNotifyPropertyChanging("ConguaglioProRata");
                    mConguaglioProRata = value;
                    RaiseNotifyPropertyChanged("ConguaglioProRata");
                }
            }
        }

        /// <summary>
        /// Like the other Iva properties, this one maps to a column with an uppercase IVA prefix,
        /// IVAVentilazione.
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVentilazione")]
        public decimal IvaVentilazione
        {
            get { return mIvaVentilazione; }
            set
            {
                if (mIvaVentilazione != value)
                {
                    RaiseNotifyPropertyChanging("IvaVentilazione");
                    mIvaVentilazione = value;
                    RaiseNotifyPropertyChanged("IvaVentilazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "DDTEmessiNonFatturati")]
        public decimal DDTEmessiNonFatturati
        {
            get { return mDDTEmessiNonFatturati; }
            set
            {
                if (mDDTEmessiNonFatturati != value)
                {
                    RaiseNotifyPropertyChanging("DDTEmessiNonFatturati");
                    mDDTEmessiNonFatturati = value;
                    RaiseNotifyPropertyChanged("DDTEmessiNonFatturati");
                }
            }
        }

        /// <summary>
        /// ImpostaCreditoAccontoAnalitico, ImpostaDebitoAccontoAnalitico, AccontoAnalitico and
        /// LiquidazioneAnalitico are four separate fields; no property keeps them in step, so a
        /// caller changing one must update the others itself.
        /// </summary>
        [DataMember]
        [Column(Name = "ImpostaCreditoAccontoAnalitico")]
        public decimal ImpostaCreditoAccontoAnalitico
        {
            get { return mImpostaCreditoAccontoAnalitico; }
            set
            {
                if (mImpostaCreditoAccontoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("ImpostaCreditoAccontoAnalitico");
                    mImpostaCreditoAccontoAnalitico = value;
                    RaiseNotifyPropertyChanged("ImpostaCreditoAccontoAnalitico");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImpostaDebitoAccontoAnalitico")]
        public decimal ImpostaDebitoAccontoAnalitico
        {
            get { return mImpostaDebitoAccontoAnalitico; }
            set
            {
                if (mImpostaDebitoAccontoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("ImpostaDebitoAccontoAnalitico");
                    mImpostaDebitoAccontoAnalitico = value;
                    RaiseNotifyPropertyChanged("ImpostaDebitoAccontoAnalitico");
                }
            }
        }

        [DataMember]
        [Column(Name = "AccontoAnalitico")]
        public decimal AccontoAnalitico
        {
            get { return mAccontoAnalitico; }
            set
            {
                if (mAccontoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("AccontoAnalitico");
                    mAccontoAnalitico = value;
                    RaiseNotifyPropertyChanged("AccontoAnalitico");
                }
            }
        }

        [DataMember]
        [Column(Name = "LiquidazioneAnalitico")]
        public decimal LiquidazioneAnalitico
        {
            get { return mLiquidazioneAnalitico; }
            set
            {
                if (mLiquidazioneAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("LiquidazioneAnalitico");
                    mLiquidazioneAnalitico = value;
                    RaiseNotifyPropertyChanged("LiquidazioneAnalitico");
                }
            }
        }

        /// <summary>
        /// RiportoPrec and RiportoPeriodoPrecedenteAnalitico are stored independently, with no link
        /// between them in code.
        /// </summary>
        [DataMember]
        [Column(Name = "RiportoPrec")]
        public decimal RiportoPrec
        {
            get { return mRiportoPrec; }
            set
            {
                if (mRiportoPrec != value)
                {
                    RaiseNotifyPropertyChanging("RiportoPrec");
                    mRiportoPrec = value;
                    RaiseNotifyPropertyChanged("RiportoPrec");
                }
            }
        }

        /// <summary>
        /// The column is the shorter RiportoPrecAnalitico, while notifications use the full
        /// property name, RiportoPeriodoPrecedenteAnalitico, so listeners must match on that.
        /// </summary>
        [DataMember]
        [Column(Name = "RiportoPrecAnalitico")]
        public decimal RiportoPeriodoPrecedenteAnalitico
        {
            get { return mRiportoPeriodoPrecedenteAnalitico; }
            set
            {
                if (mRiportoPeriodoPrecedenteAnalitico != value)
                {
                    // The notification name is a hard-coded string, so renaming the property
                    // without changing this literal leaves listeners seeing the old name.
                    RaiseNotifyPropertyChanging("RiportoPeriodoPrecedenteAnalitico");
                    mRiportoPeriodoPrecedenteAnalitico = value;
                    RaiseNotifyPropertyChanged("RiportoPeriodoPrecedenteAnalitico");
                }
            }
        }
    }
}
