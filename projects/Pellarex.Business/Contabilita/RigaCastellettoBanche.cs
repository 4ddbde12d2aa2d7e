/*
 * Describes one temp-table row: bank identity, account number, Abi and Cab codes, castelletto
 * amounts for the bank and the credit line, used and available amounts, presentation and
 * settlement types, and advance limits. Every property maps to a column through its Column
 * attribute and raises Changing then Changed only when an assigned value differs from the stored
 * one. Nothing here derives one amount from another; each value is stored exactly as assigned.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCastellettoBanche : AbstractTempTableItem
    {
        #region Constructor
        /// <summary>
        /// The constructor does no work; every field starts at its default, so amounts begin at 0
        /// and strings at null until they are set.
        /// </summary>
        public RigaCastellettoBanche()
        {
        }
        #endregion

        #region Properties
        [DataMember]
        [Column(Name = "IdBanca")]
        public Int32 IdBanca
        {
            get
            {
                return mIdBanca;
            }
            set
            {
                // Int32 compares by value, and mIdBanca starts at 0, so assigning 0 to a new row
                // raises no notifications.
                if (mIdBanca != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBanca");
                    mIdBanca = value;
                    this.RaiseNotifyPropertyChanged("IdBanca");
                }
            }
        }

        /// <summary>
        /// Banca holds the bank name as text alongside IdBanca; the two are set independently, so
        /// nothing here keeps them consistent.
        /// </summary>
        [DataMember]
        [Column(Name = "Banca")]
        public String Banca
        {
            get
            {
                return mBanca;
            }
            set
            {
                // Strings compare ordinally and case-sensitively, so a change from null to the
                // empty string, or a change of case alone, counts as a change.
                if (mBanca != value)
                {
                    this.RaiseNotifyPropertyChanging("Banca");
                    mBanca = value;
                    this.RaiseNotifyPropertyChanged("Banca");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroCc")]
        public String NumeroCc
        {
            get
            {
                return mNumeroCc;
            }
            set
            {
                // NumeroCc is kept as a string, so leading zeros and non-digit characters are
                // preserved as given.
                if (mNumeroCc != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroCc");
                    mNumeroCc = value;
                    this.RaiseNotifyPropertyChanged("NumeroCc");
                }
            }
        }

        /// <summary>
        /// Abi and Cab are strings like NumeroCc, so they are stored and compared as text, with no
        /// length or digit check here.
        /// </summary>
        [DataMember]
        [Column(Name = "Abi")]
        public String Abi
        {
            get
            {
                return mAbi;
            }
            set
            {
                if (mAbi != value)
                {
                    this.RaiseNotifyPropertyChanging("Abi");
                    mAbi = value;
                    this.RaiseNotifyPropertyChanged("Abi");
                }
            }
        }


        [DataMember]
        [Column(Name = "Cab")]
        public String Cab
        {
            get
            {
                return mCab;
            }
            set
            {
                if (mCab != value)
                {
                    this.RaiseNotifyPropertyChanging("Cab");
                    mCab = value;
                    this.RaiseNotifyPropertyChanged("Cab");
                }
            }
        }

        /// <summary>
        /// CastellettoBanca and CastellettoLinea are separate stored amounts; neither setter
        /// touches the other or the used and available amounts.
        /// </summary>
        [DataMember]
        [Column(Name = "CastellettoBanca")]
        public Decimal CastellettoBanca
        {
            get
            {
                return mCastellettoBanca;
            }
            set
            {
                // Decimal equality ignores scale, so assigning 100.00m over a stored 100m raises
                // nothing and the stored value keeps its old scale.
                if (mCastellettoBanca != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoBanca");
                    mCastellettoBanca = value;
                    this.RaiseNotifyPropertyChanged("CastellettoBanca");
                }
            }
        }

        [DataMember]
        [Column(Name = "CastellettoLinea")]
        public Decimal CastellettoLinea
        {
            get
            {
                return mCastellettoLinea;
            }
            set
            {
                if (mCastellettoLinea != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoLinea");
                    mCastellettoLinea = value;
                    this.RaiseNotifyPropertyChanged("CastellettoLinea");
                }
            }
        }

        /// <summary>
        /// The column name CastellettoUtilizzBancaPrinc differs from the property name; the
        /// notifications use the property name, so renaming the property changes what listeners
        /// receive but not the column mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "CastellettoUtilizzBancaPrinc")]
        public Decimal CastellettoUtilizzatoBancaPrincipale
        {
            get
            {
                return mCastellettoUtilizzatoBancaPrincipale;
            }
            set
            {
                if (mCastellettoUtilizzatoBancaPrincipale != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoUtilizzatoBancaPrincipale");
                    mCastellettoUtilizzatoBancaPrincipale = value;
                    this.RaiseNotifyPropertyChanged("CastellettoUtilizzatoBancaPrincipale");
                }
            }
        }

        /// <summary>
        /// Mapped to the column CastellettoUtilizzLineaCredito, a shortened form of the property
        /// name; the attribute string must match the temp-table column whenever either one changes.
        /// </summary>
        [DataMember]
        [Column(Name = "CastellettoUtilizzLineaCredito")]
        public Decimal CastellettoUtilizzatoLineaCredito
        {
            get
            {
                return mCastellettoUtilizzatoLineaCredito;
            }
            set
            {
                if (mCastellettoUtilizzatoLineaCredito != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoUtilizzatoLineaCredito");
                    mCastellettoUtilizzatoLineaCredito = value;
                    this.RaiseNotifyPropertyChanged("CastellettoUtilizzatoLineaCredito");
                }
            }
        }

        /// <summary>
        /// Here the property and the column share the shortened name, unlike the two properties
        /// above.
        /// </summary>
        [DataMember]
        [Column(Name = "CastellettoUtilizzLineaCreditoNoTipologiaRapporto")]
        public Decimal CastellettoUtilizzLineaCreditoNoTipologiaRapporto
        {
            get
            {
                return mCastellettoUtilizzLineaCreditoNoTipologiaRapporto;
            }
            set
            {
                if (mCastellettoUtilizzLineaCreditoNoTipologiaRapporto != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoUtilizzLineaCreditoNoTipologiaRapporto");
                    mCastellettoUtilizzLineaCreditoNoTipologiaRapporto = value;
                    this.RaiseNotifyPropertyChanged("CastellettoUtilizzLineaCreditoNoTipologiaRapporto");
                }
            }
        }

        /// <summary>
        /// Stored as supplied; this class does not compute it from CastellettoBanca and
        /// CastellettoUtilizzatoBancaPrincipale, so keeping it consistent with them rests on
        /// whoever fills the row.
        /// </summary>
        [DataMember]
        [Column(Name = "DisponibileBancaPrinc")]
        public Decimal DisponibileBancaPrinc
        {
            get
            {
                return mDisponibileBancaPrinc;
            }
            set
            {
                if (mDisponibileBancaPrinc != value)
                {
                    this.RaiseNotifyPropertyChanging("DisponibileBancaPrinc");
                    mDisponibileBancaPrinc = value;
                    this.RaiseNotifyPropertyChanged("DisponibileBancaPrinc");
                }
            }
        }

        /// <summary>
        /// Likewise stored as supplied rather than derived from the credit-line amounts.
        /// </summary>
        [DataMember]
        [Column(Name = "DisponibileLineaCredito")]
        public Decimal DisponibileLineaCredito
        {
            get
            {
                return mDisponibileLineaCredito;
            }
            set
            {
                if (mDisponibileLineaCredito != value)
                {
                    this.RaiseNotifyPropertyChanging("DisponibileLineaCredito");
                    mDisponibileLineaCredito = value;
                    this.RaiseNotifyPropertyChanged("DisponibileLineaCredito");
                }
            }
        }

        /// <summary>
        /// Enum != compares the underlying numeric values, so switching between two members that
        /// share a value raises no notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPresentazione")]
        public Enum.TipoPresentazioneAnticipi TipoPresentazione
        {
            get
            {
                return mTipoPresentazione;
            }
            set
            {
                if (mTipoPresentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPresentazione");
                    mTipoPresentazione = value;
                    this.RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }

        /// <summary>
        /// Set independently of TipoPresentazione; no combination of the two is rejected here.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoEstinzione")]
        public Enum.TipoEstinzioneAnticipi TipoEstinzione
        {
            get
            {
                return mTipoEstinzione;
            }
            set
            {
                if (mTipoEstinzione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoEstinzione");
                    mTipoEstinzione = value;
                    this.RaiseNotifyPropertyChanged("TipoEstinzione");
                }
            }
        }

        /// <summary>
        /// Stored as a plain decimal; nothing here fixes whether it is a fraction or a whole
        /// percentage, or bounds it to a range.
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeAnticipo")]
        public Decimal PercentualeAnticipo
        {
            get
            {
                return mPercentualeAnticipo;
            }
            set
            {
                if (mPercentualeAnticipo != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeAnticipo");
                    mPercentualeAnticipo = value;
                    this.RaiseNotifyPropertyChanged("PercentualeAnticipo");
                }
            }
        }

        /// <summary>
        /// ImportoMinimo and MaxCastelletto are stored limits, with no check here that the minimum
        /// stays below the maximum or that either one is non-negative.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoMinimo")]
        public Decimal ImportoMinimo
        {
            get
            {
                return mImportoMinimo;
            }
            set
            {
                if (mImportoMinimo != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoMinimo");
                    mImportoMinimo = value;
                    this.RaiseNotifyPropertyChanged("ImportoMinimo");
                }
            }
        }

        [DataMember]
        [Column(Name = "MaxCastelletto")]
        public Decimal MaxCastelletto
        {
            get
            {
                return mMaxCastelletto;
            }
            set
            {
                if (mMaxCastelletto != value)
                {
                    this.RaiseNotifyPropertyChanging("MaxCastelletto");
                    mMaxCastelletto = value;
                    this.RaiseNotifyPropertyChanged("MaxCastelletto");
                }
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// The explicit 0 matches the Int32 default, so it changes nothing about a new row's state.
        /// </summary>
        private Int32 mIdBanca = 0;
        private String mBanca;
        private String mNumeroCc;
        private String mAbi;
        private String mCab;
        /// <summary>
        /// Decimal fields start at 0m, so a row that was never filled in reads as zero amounts
        /// rather than as missing values.
        /// </summary>
        private Decimal mCastellettoBanca;
        private Decimal mCastellettoLinea;
        private Decimal mCastellettoUtilizzatoBancaPrincipale;
        private Decimal mCastellettoUtilizzatoLineaCredito;
        private Decimal mCastellettoUtilizzLineaCreditoNoTipologiaRapporto;
        private Decimal mDisponibileBancaPrinc;
        private Decimal mDisponibileLineaCredito;
        /// <summary>
        /// The two enum fields start at the value 0, whether or not either enum declares a member
        /// with that value.
        /// </summary>
        private Enum.TipoPresentazioneAnticipi mTipoPresentazione;
        private Enum.TipoEstinzioneAnticipi mTipoEstinzione;
        private Decimal mPercentualeAnticipo;
        private Decimal mImportoMinimo;
        private Decimal mMaxCastelletto;
        #endregion
    }
}
