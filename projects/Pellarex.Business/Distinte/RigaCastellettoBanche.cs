/*
 * Defines one bank row of a temp table for credit limits. It holds bank identification, limit and
 * usage amounts, available amounts, fee settings and a day count for unpaid returns. Each property
 * wraps a private field and carries two attributes: DataMember, which puts it in the data
 * contract, and Column, which maps it to a table column. Because DataMember sits on the
 * properties, deserialization assigns through the setters. Each setter compares the new value with
 * the field before raising Changing, writing the field and raising Changed. No constructor is
 * declared, so a new row starts with zero numbers, false flags and null strings.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// One bank's row in the credit-limit table: limits, usage, available amounts and fees. Each
    /// value is only stored. Nothing here recomputes an available amount when a limit or usage
    /// figure changes; each keeps whatever was last assigned.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaCastellettoBanche : EstroAF.AbstractTempTableItem
    {
        #region Variables

        /// <summary>
        /// IdBanca starts at zero, and nothing in this class rejects a zero or negative id. A row
        /// with no bank assigned still holds an ordinary integer.
        /// </summary>
        private Int32 mIdBanca;
        private String mBanca;
        private String mNumeroCc;
        /// <summary>
        /// ABI and CAB are held as text, so leading zeros are kept exactly as given; storing them
        /// as numbers would drop those zeros.
        /// </summary>
        private String mAbi;
        private String mCab;
        /// <summary>
        /// The limit, usage and available decimals all start at 0m, so an amount that was never
        /// assigned looks the same as an amount of zero.
        /// </summary>
        private Decimal mCastellettoBanca;
        private Decimal mCastellettoLinea;
        private Decimal mDisponibileBancaPrinc;
        private Decimal mDisponibileLineaCredito;
        private Boolean mSpesePresentazioneFisse;
        private Decimal mSpeseFisse;
        private Decimal mCastellettoUtilizzatoBancaPrincipale;
        private Decimal mCastellettoUtilizzatoLineaCredito;
        private Decimal mCastellettoUtilizzLineaCreditoNoTipologiaRapporto;
        private Int32 mNroGiorniRitornoInsoluto;
        private Decimal mSpesePresentazione;
        private Decimal mSpeseInsoluto;

        #endregion

        #region Properties

        /// <summary>
        /// DataMember sets no Name here, so the contract uses the property name IdBanca, while the
        /// column name comes from Constants.Fields. Renaming the property changes the serialized
        /// name but not the mapped column.
        /// </summary>
        [DataMember]
        [Column(Name = Constants.Fields.IdBanca)]
        public Int32 IdBanca
        {
            get => this.mIdBanca;
            set
            {
                // Int32 comparison is exact, so assigning the id already held raises nothing.
                // Assigning 7 over 0 raises Changing and then Changed, once each.
                if (this.mIdBanca != value)
                {
                    // Changing goes out before the field is written, so a handler that reads
                    // IdBanca at that point still gets the old id. Changed follows the write and
                    // sees the new one.
                    this.RaiseNotifyPropertyChanging(Constants.Fields.IdBanca);
                    this.mIdBanca = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.IdBanca);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.Banca)]
        public String Banca
        {
            get => this.mBanca;
            set
            {
                // String != is ordinal and case-sensitive. Replacing "Banca" with "BANCA" counts
                // as a change and raises both notifications.
                if (this.mBanca != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.Banca);
                    this.mBanca = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.Banca);
                }
            }
        }

        /// <summary>
        /// The account number is free text with no format check.
        /// </summary>
        [DataMember]
        [Column(Name = Constants.Fields.NumeroCc)]
        public String NumeroCc
        {
            get => this.mNumeroCc;
            set
            {
                // The value is not trimmed before the comparison, so "123 " and "123" are
                // different values and the trailing space is stored.
                if (this.mNumeroCc != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.NumeroCc);
                    this.mNumeroCc = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.NumeroCc);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.Abi)]
        public String Abi
        {
            get => this.mAbi;
            set
            {
                // If "01234" is held and "1234" is assigned, that counts as a change and the
                // shorter string is stored as given. Nothing pads it back to five characters.
                if (this.mAbi != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.Abi);
                    this.mAbi = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.Abi);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.Cab)]
        public String Cab
        {
            get => this.mCab;
            set
            {
                // No length check applies, so a CAB of any length, an empty string or null is
                // accepted.
                if (this.mCab != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.Cab);
                    this.mCab = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.Cab);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.CastellettoBanca)]
        public Decimal CastellettoBanca
        {
            get => this.mCastellettoBanca;
            set
            {
                // Decimal comparison ignores scale: replacing 5000.0 with 5000.00 raises nothing
                // and keeps the old scale. No setter in this class rejects negative amounts.
                if (this.mCastellettoBanca != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.CastellettoBanca);
                    this.mCastellettoBanca = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.CastellettoBanca);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.CastellettoLinea)]
        public Decimal CastellettoLinea
        {
            get => this.mCastellettoLinea;
            set
            {
                // On a fresh row, assigning 0 raises nothing because the field already holds 0m.
                // The first nonzero limit raises both notifications.
                if (this.mCastellettoLinea != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.CastellettoLinea);
                    this.mCastellettoLinea = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.CastellettoLinea);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.DisponibileBancaPrinc)]
        public Decimal DisponibileBancaPrinc
        {
            get => this.mDisponibileBancaPrinc;
            set
            {
                if (this.mDisponibileBancaPrinc != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.DisponibileBancaPrinc);
                    // The field changes only through this setter. Code that updates a limit or a
                    // usage figure must also assign this value if it should follow.
                    this.mDisponibileBancaPrinc = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.DisponibileBancaPrinc);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.DisponibileLineaCredito)]
        public Decimal DisponibileLineaCredito
        {
            get => this.mDisponibileLineaCredito;
            set
            {
                if (this.mDisponibileLineaCredito != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.DisponibileLineaCredito);
                    this.mDisponibileLineaCredito = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.DisponibileLineaCredito);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.SpesePresentazioneFisse)]
        public Boolean SpesePresentazioneFisse
        {
            get => this.mSpesePresentazioneFisse;
            set
            {
                // This flag and SpeseFisse are stored independently; setting one never changes the
                // other.
                if (this.mSpesePresentazioneFisse != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.SpesePresentazioneFisse);
                    this.mSpesePresentazioneFisse = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.SpesePresentazioneFisse);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.SpeseFisse)]
        public Decimal SpeseFisse
        {
            get => this.mSpeseFisse;
            set
            {
                // Even when SpesePresentazioneFisse is false, an amount such as 2.50 assigned here
                // is kept and serialized. The flag does not clear it.
                if (this.mSpeseFisse != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.SpeseFisse);
                    this.mSpeseFisse = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.SpeseFisse);
                }
            }
        }


        /// <summary>
        /// The column is mapped through Constants.Fields.CastellettoUtilizzBancaPrinc, while
        /// notifications are raised under CastellettoUtilizzatoBancaPrincipale. Listeners must
        /// watch the latter name.
        /// </summary>
        [DataMember]
        [Column(Name = Constants.Fields.CastellettoUtilizzBancaPrinc)]
        public Decimal CastellettoUtilizzatoBancaPrincipale
        {
            get => this.mCastellettoUtilizzatoBancaPrincipale;
            set
            {
                if (this.mCastellettoUtilizzatoBancaPrincipale != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.CastellettoUtilizzatoBancaPrincipale);
                    this.mCastellettoUtilizzatoBancaPrincipale = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.CastellettoUtilizzatoBancaPrincipale);
                }
            }
        }

        /// <summary>
        /// Same split as above: the column maps through CastellettoUtilizzLineaCredito, but
        /// notifications use CastellettoUtilizzatoLineaCredito.
        /// </summary>
        [DataMember]
        [Column(Name = Constants.Fields.CastellettoUtilizzLineaCredito)]
        public Decimal CastellettoUtilizzatoLineaCredito
        {
            get => this.mCastellettoUtilizzatoLineaCredito;
            set
            {
                // Because Changing comes before the write, a listener can read the old usage
                // figure first. For example, it can read 1200 before the field becomes 1500 and
                // work out the 300 difference once Changed fires.
                if (this.mCastellettoUtilizzatoLineaCredito != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.CastellettoUtilizzatoLineaCredito);
                    this.mCastellettoUtilizzatoLineaCredito = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.CastellettoUtilizzatoLineaCredito);
                }
            }
        }

        /// <summary>
        /// Unlike the two usage figures above, this one maps and notifies under the same constant.
        /// </summary>
        [DataMember]
        [Column(Name = Constants.Fields.CastellettoUtilizzLineaCreditoNoTipologiaRapporto)]
        public Decimal CastellettoUtilizzLineaCreditoNoTipologiaRapporto
        {
            get => this.mCastellettoUtilizzLineaCreditoNoTipologiaRapporto;
            set
            {
                if (this.mCastellettoUtilizzLineaCreditoNoTipologiaRapporto != value)
                {
                    // The call is split over two lines only for width. Changing and Changed both
                    // use the same long constant that also names the column.
                    this.RaiseNotifyPropertyChanging(Constants.Fields
                        .CastellettoUtilizzLineaCreditoNoTipologiaRapporto);
                    this.mCastellettoUtilizzLineaCreditoNoTipologiaRapporto = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields
                        .CastellettoUtilizzLineaCreditoNoTipologiaRapporto);
                }
            }
        }

        /// <summary>
        /// A whole number of days with no range check, so zero or a negative count is stored as
        /// given.
        /// </summary>
        [DataMember]
        [Column(Name = Constants.Fields.NroGiorniRitornoInsoluto)]
        public Int32 NroGiorniRitornoInsoluto
        {
            get => this.mNroGiorniRitornoInsoluto;
            set
            {
                if (this.mNroGiorniRitornoInsoluto != value)
                {
                    // Going from 30 to 0 is a change like any other and raises both notifications,
                    // because zero gets no special handling.
                    this.RaiseNotifyPropertyChanging(Constants.Fields.NroGiorniRitornoInsoluto);
                    this.mNroGiorniRitornoInsoluto = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.NroGiorniRitornoInsoluto);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.SpesePresentazione)]
        public Decimal SpesePresentazione
        {
            get => this.mSpesePresentazione;
            set
            {
                // SpesePresentazione is kept apart from SpeseFisse and SpeseInsoluto, so setting
                // one fee never updates another.
                if (this.mSpesePresentazione != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.SpesePresentazione);
                    this.mSpesePresentazione = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.SpesePresentazione);
                }
            }
        }

        [DataMember]
        [Column(Name = Constants.Fields.SpeseInsoluto)]
        public Decimal SpeseInsoluto
        {
            get => this.mSpeseInsoluto;
            set
            {
                // As with the other fees, Changed fires after the write. A handler that adds up
                // fees on Changed sees the new amount, for example 4.00 in place of 3.50.
                if (this.mSpeseInsoluto != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.SpeseInsoluto);
                    this.mSpeseInsoluto = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.SpeseInsoluto);
                }
            }
        }

        #endregion
    }
}
