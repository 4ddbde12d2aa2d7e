/*
 * Carries one due item between a temporary table and data-contract serialization, with one private
 * field behind each of its twenty-one public properties. Every property is both a DataMember and a
 * Column, so a value travels under the property name when serialized and under the column name
 * when bound to the table. Every setter follows one pattern: compare with the stored field, and
 * only on a difference call RaiseNotifyPropertyChanging, assign, then call
 * RaiseNotifyPropertyChanged. No property checks, converts or derives its value, so ranges and
 * agreement between amounts rest on whatever fills the row.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// One row of the temp table of due items to revalue. The contract namespace comes from
    /// EntityHelper.NAMESPACE, so rows serialize under the entity namespace. Each Column
    /// attribute binds a property to a column of the temp table by name.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaTemporaneoScadenzeContidaControvalutare : AbstractTempTableItem
    {
        /// <summary>
        /// Nothing in this class but the matching setter writes each field, so a field and its
        /// property never disagree.
        /// </summary>
        private int mIdScadenza;
        /// <summary>
        /// DataScadenza and DataDoc are value types and never null. An unset date reads as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime mDataScadenza;
        private DateTime mDataDoc;
        /// <summary>
        /// Reference-typed fields such as this one start as null, not as an empty string, until a
        /// setter assigns them.
        /// </summary>
        private string mPartita;
        /// <summary>
        /// A short holds -32768 to 32767, so an int rate number needs an explicit cast, which wraps
        /// silently in an unchecked context.
        /// </summary>
        private short mNumeroRata;
        /// <summary>
        /// The five decimal fields start at zero, so an amount that was never set cannot be told
        /// apart from a real zero.
        /// </summary>
        private decimal mDareAperturaVB;
        private decimal mAvereAperturaVB;
        private decimal mSaldoAperturaVB;
        private decimal mSaldoData;
        private decimal mDifferenzaCambio;
        private int mTipologia;
        /// <summary>
        /// Starts at the underlying value zero, which is whichever TipoAnagrafica member is defined
        /// as zero, if any.
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;
        private int mIdAnagrafica;
        private string mDivisaApertura;
        private int mCodEsercizio;
        private string mCodConto;
        private string mCodContoAnagrafico;
        private string mRagioneSociale;
        private string mDescrizioneConto;
        private string mNumeroDocumento;
        private string mCausaleDocOriginale;

        /// <summary>
        /// DataMember sets no Name, so the serialized name is the property name while Column names
        /// the table column; both are IdScadenza here, but for NumeroRata they differ.
        /// </summary>
        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza
        {
            get { return this.mIdScadenza; }
            // The inequality guard turns assigning the current value into a no-op, so listeners
            // see no notifications for data that did not change.
            set
            {
                if (this.mIdScadenza != value)
                {
                    // Changing is raised before the field is written and Changed after it, so a
                    // handler of the first still reads the old value through the getter and a
                    // handler of the second reads the new one.
                    this.RaiseNotifyPropertyChanging("IdScadenza");
                    this.mIdScadenza = value;
                    // The name passed is the property name, never the column name, so handlers
                    // that match on names must use NumeroRata rather than NrRata.
                    this.RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return this.mDataScadenza; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so assigning the same instant
                // with a different Kind skips the write: the old value and its Kind stay, with no
                // notification.
                if (this.mDataScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataScadenza");
                    this.mDataScadenza = value;
                    this.RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDoc
        {
            get { return this.mDataDoc; }
            set
            {
                if (this.mDataDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDoc");
                    this.mDataDoc = value;
                    this.RaiseNotifyPropertyChanged("DataDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get { return this.mPartita; }
            set
            {
                // String inequality compares contents, so an equal string from elsewhere changes
                // nothing; null and the empty string do differ, so replacing null with an empty
                // string raises both notifications.
                if (this.mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// Bound to the NrRata column, not to NumeroRata. Renaming the property leaves the binding
        /// intact, but renaming the column means changing this attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public short NumeroRata
        {
            get { return this.mNumeroRata; }
            set
            {
                // All setters repeat this shape; a property added by copying one must update the
                // field and both name strings together, or notifications will name the wrong
                // property.
                if (this.mNumeroRata != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRata");
                    this.mNumeroRata = value;
                    this.RaiseNotifyPropertyChanged("NumeroRata");
                }
            }
        }

        /// <summary>
        /// The amounts are decimal, so sums and differences are exact in base ten. For example, 0.1
        /// + 0.2 gives exactly 0.3, with no binary rounding left over.
        /// </summary>
        [DataMember]
        [Column(Name = "DareAperturaVB")]
        public decimal DareAperturaVB
        {
            get { return this.mDareAperturaVB; }
            set
            {
                // Decimal equality ignores scale, so 1.0 and 1.00 compare equal: assigning 1.00
                // over a stored 1.0 skips the write and the field keeps scale one.
                if (this.mDareAperturaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("DareAperturaVB");
                    this.mDareAperturaVB = value;
                    this.RaiseNotifyPropertyChanged("DareAperturaVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "AvereAperturaVB")]
        public decimal AvereAperturaVB
        {
            get { return this.mAvereAperturaVB; }
            set
            {
                if (this.mAvereAperturaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("AvereAperturaVB");
                    this.mAvereAperturaVB = value;
                    this.RaiseNotifyPropertyChanged("AvereAperturaVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "SaldoAperturaVB")]
        public decimal SaldoAperturaVB
        {
            get { return this.mSaldoAperturaVB; }
            set
            {
                // The opening balance is stored as given; nothing here computes it from
                // DareAperturaVB and AvereAperturaVB, so a row can hold, say, 100 and 40 with a
                // balance other than 60.
                if (this.mSaldoAperturaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoAperturaVB");
                    this.mSaldoAperturaVB = value;
                    this.RaiseNotifyPropertyChanged("SaldoAperturaVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "SaldoData")]
        public decimal SaldoData
        {
            get { return this.mSaldoData; }
            set
            {
                if (this.mSaldoData != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoData");
                    this.mSaldoData = value;
                    this.RaiseNotifyPropertyChanged("SaldoData");
                }
            }
        }

        [DataMember]
        [Column(Name = "DifferenzaCambio")]
        public decimal DifferenzaCambio
        {
            // The exchange difference is likewise stored, not derived from SaldoAperturaVB and
            // SaldoData, so any relation between the three rests on the code that sets them.
            get { return this.mDifferenzaCambio; }
            set
            {
                if (this.mDifferenzaCambio != value)
                {
                    this.RaiseNotifyPropertyChanging("DifferenzaCambio");
                    this.mDifferenzaCambio = value;
                    this.RaiseNotifyPropertyChanged("DifferenzaCambio");
                }
            }
        }

        /// <summary>
        /// Tipologia is a plain int, while TipoAnagrafica below is an enum. Values stored here are
        /// not checked against any enum.
        /// </summary>
        [DataMember]
        [Column(Name = "Tipologia")]
        public int Tipologia
        {
            get { return this.mTipologia; }
            set
            {
                if (this.mTipologia != value)
                {
                    this.RaiseNotifyPropertyChanging("Tipologia");
                    this.mTipologia = value;
                    this.RaiseNotifyPropertyChanged("Tipologia");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                // Enum comparison uses the underlying numbers, and a number with no defined
                // TipoAnagrafica member, once cast, is accepted and stored like any other.
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "DivisaApertura")]
        public string DivisaApertura
        {
            get { return this.mDivisaApertura; }
            set
            {
                // The guard compares currency codes case-sensitively, so a change of letter case
                // alone counts as a new value and raises both notifications.
                if (this.mDivisaApertura != value)
                {
                    this.RaiseNotifyPropertyChanging("DivisaApertura");
                    this.mDivisaApertura = value;
                    this.RaiseNotifyPropertyChanged("DivisaApertura");
                }
            }
        }

        /// <summary>
        /// CodEsercizio is an int here, whereas the wizard's Esercizio is a short. Copying from
        /// this column to that property needs a cast, and a value above 32767 would not fit.
        /// </summary>
        [DataMember]
        [Column(Name = "CodEsercizio")]
        public int CodEsercizio
        {
            get { return this.mCodEsercizio; }
            set
            {
                // Being an int, the year code takes any value up to 2147483647, with no check that
                // it names an existing year.
                if (this.mCodEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("CodEsercizio");
                    this.mCodEsercizio = value;
                    this.RaiseNotifyPropertyChanged("CodEsercizio");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto")]
        public string CodConto
        {
            get { return this.mCodConto; }
            set
            {
                // CodConto and CodContoAnagrafico are separate columns, each with its own guard,
                // so changing one never touches or notifies the other.
                if (this.mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodConto");
                    this.mCodConto = value;
                    this.RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoAnagrafico")]
        public string CodContoAnagrafico
        {
            get { return this.mCodContoAnagrafico; }
            set
            {
                if (this.mCodContoAnagrafico != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoAnagrafico");
                    this.mCodContoAnagrafico = value;
                    this.RaiseNotifyPropertyChanged("CodContoAnagrafico");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // The name is kept exactly as assigned, with no trimming, so trailing spaces make
                // two otherwise equal names compare unequal and notify.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneConto")]
        public string DescrizioneConto
        {
            get { return this.mDescrizioneConto; }
            set
            {
                if (this.mDescrizioneConto != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneConto");
                    this.mDescrizioneConto = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    // The document number is a string, so values such as 007 keep their leading
                    // zeros and compare as text, not as numbers.
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// The property is CausaleDocOriginale, but the column is CodCausale. That is the same
        /// column name the successful-posting row uses for CausaleContabile, so map data by column
        /// name, not by property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CausaleDocOriginale
        {
            get { return this.mCausaleDocOriginale; }
            set
            {
                // When a DataContractSerializer reads a row, it assigns each DataMember through
                // these setters, so the guard and both notifications run during deserialization as
                // well.
                if (this.mCausaleDocOriginale != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleDocOriginale");
                    this.mCausaleDocOriginale = value;
                    this.RaiseNotifyPropertyChanged("CausaleDocOriginale");
                }
            }
        }

        /// <summary>
        /// Rows are created empty and filled through the setters, each of which raises its own
        /// change notifications.
        /// </summary>
        public RigaTemporaneoScadenzeContidaControvalutare()
        {

        }
    }
}
