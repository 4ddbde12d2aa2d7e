/*
 * Extends ScadenzeCruscottoControparte with eight members for a single row. These are an
 * IdDocumento override bound to the IdSollecito column, RataInsoluta, Saldo, three VB amounts and
 * two bank strings. Each member is serialized under a short code from RSO01 to RSO08 and carries a
 * Column attribute, so property name, wire name and column name are three separate spellings. Each
 * setter compares with the stored value and, only when it differs, calls the changing hook, writes
 * the field, then calls the changed hook.
 */
#region << Using >>

using System.Runtime.Serialization;

using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// Classe che contiene le righe delle scadenze del sollecito selezionato nella intestazione del cruscotto (TempTable)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScadenzeSollecitiCruscottoCliente : ScadenzeCruscottoControparte
    {
        /// <summary>
        /// The class keeps its own mIdDocumento, so the IdDocumento override reads and writes this
        /// field and never calls the base property's getter or setter.
        /// </summary>
        private int mIdDocumento;
        private int mRataInsoluta;
        private decimal mSaldo;
        /// <summary>
        /// ImportoDareVB, ImportoAvereVB and SaldoVB are stored side by side as plain values.
        /// Nothing in this class computes SaldoVB from the other two, so whoever fills the row must
        /// set each one.
        /// </summary>
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private decimal mSaldoVB;
        private string mBancaCliente;
        private string mBancaDitta;

        #region << Properties >>

        /// <summary>
        /// Ottiene o imposta la proprietà "IdDocumento".
        /// </summary>
        [DataMember(Name = "RSO01")]
        [Column(Name = "IdSollecito")]
        public override int IdDocumento
        {
            // DataMember Name RSO01 makes the serialized element RSO01 rather than IdDocumento.
            // Renaming the property leaves the contract unchanged, while changing the RSO code
            // alters it for every reader.
            get
            {
                return this.mIdDocumento;
            }
            set
            {
                // The notification names IdDocumento even though the column is IdSollecito, so
                // listeners are told the property name, not the column name.
                if (this.mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "RataInsoluta".
        /// </summary>
        [DataMember(Name = "RSO02")]
        [Column(Name = "RataInsoluta")]
        public int RataInsoluta
        {
            get
            {
                return this.mRataInsoluta;
            }
            set
            {
                // An int compare is exact, so any value, including zero or a negative number, is
                // stored and notified once per actual change.
                if (this.mRataInsoluta != value)
                {
                    RaiseNotifyPropertyChanging("RataInsoluta");
                    this.mRataInsoluta = value;
                    RaiseNotifyPropertyChanged("RataInsoluta");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "Saldo".
        /// </summary>
        [DataMember(Name = "RSO03")]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get
            {
                return this.mSaldo;
            }
            set
            {
                // Decimal != compares numeric value only. Setting 1.00m over a stored 1.0m raises
                // nothing and keeps the old scale, which can change how the amount is formatted
                // later.
                if (this.mSaldo != value)
                {
                    RaiseNotifyPropertyChanging("Saldo");
                    this.mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoDareVB".
        /// </summary>
        [DataMember(Name = "RSO04")]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get
            {
                return this.mImportoDareVB;
            }
            set
            {
                if (this.mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoAvereVB".
        /// </summary>
        [DataMember(Name = "RSO05")]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get
            {
                return this.mImportoAvereVB;
            }
            set
            {
                if (this.mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    this.mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "SaldoVB".
        /// </summary>
        [DataMember(Name = "RSO06")]
        [Column(Name = "SaldoVB")]
        public decimal SaldoVB
        {
            get
            {
                return this.mSaldoVB;
            }
            set
            {
                // The same rule applies to the VB amounts: a value equal in number but with
                // different trailing zeros is treated as unchanged.
                if (this.mSaldoVB != value)
                {
                    RaiseNotifyPropertyChanging("SaldoVB");
                    this.mSaldoVB = value;
                    RaiseNotifyPropertyChanged("SaldoVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "BancaCliente".
        /// </summary>
        [DataMember(Name = "RSO07")]
        [Column(Name = "BancaCliente")]
        public string BancaCliente
        {
            get
            {
                return this.mBancaCliente;
            }
            set
            {
                // An equal bank string in a new instance is not a change, but switching between
                // null and empty is.
                if (this.mBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("BancaCliente");
                    this.mBancaCliente = value;
                    RaiseNotifyPropertyChanged("BancaCliente");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "BancaDitta".
        /// </summary>
        [DataMember(Name = "RSO08")]
        [Column(Name = "BancaDitta")]
        public string BancaDitta
        {
            get
            {
                return this.mBancaDitta;
            }
            set
            {
                // The string passed to both hooks has to match the property name exactly. A
                // misspelling here would report a property that does not exist on this type.
                if (this.mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    this.mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }
        #endregion
    }
}
