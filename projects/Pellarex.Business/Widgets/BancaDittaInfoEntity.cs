/*
 * Holds the bank data shown for the company: a numeric bank identifier plus bank name, account and
 * account number as text, all exposed as data members of the EntityHelper.NAMESPACE contract. Each
 * setter runs the base class's change-notification sequence (changing notification, field write,
 * changed notification) only when the value really changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Info Banca della ditta
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class BancaDittaInfoEntity : AbstractWidgetEntity
    {
        #region Attributi
        /// <summary>
        /// Identificativo della banca
        /// </summary>
        private int mBancaDitta;
        /// <summary>
        /// Nome Istituto di credito
        /// </summary>
        private string mNomeBanca;
        /// <summary>
        /// Conto banca
        /// </summary>
        private string mContoBanca;
        /// <summary>
        /// Numero conto
        /// </summary>
        private string mNumeroConto;

        #endregion

        #region Properties            
        /// <summary>
        /// Identificativo della banca
        /// </summary>
        [DataMember]
        public int BancaDitta
        {
            get
            {
                return this.mBancaDitta;
            }
            set
            {
                // An int compare, so rewriting the same identifier produces no notifications.
                if (this.mBancaDitta != value)
                {
                    // Sent while mBancaDitta still holds the old value, so listeners can capture
                    // it before the write.
                    this.RaiseNotifyPropertyChanging("BancaDitta");

                    this.mBancaDitta = value;

                    // Sent after the write, so the getter now returns the new identifier.
                    this.RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        /// <summary>
        /// Nome Istituto di Credito
        /// </summary>
        [DataMember]
        public string NomeBanca
        {
            get
            {
                return this.mNomeBanca;
            }
            set
            {
                // Strings compare by content and case: changing "abc" to "ABC" counts as a change
                // and notifies.
                if (this.mNomeBanca != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeBanca");

                    this.mNomeBanca = value;

                    this.RaiseNotifyPropertyChanged("NomeBanca");
                }
            }
        }

        /// <summary>
        /// Conto banca
        /// </summary>
        [DataMember]
        public string ContoBanca
        {
            get
            {
                return this.mContoBanca;
            }
            set
            {
                // ContoBanca and NumeroConto are separate strings; setting one neither reads nor
                // updates the other.
                if (this.mContoBanca != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoBanca");

                    this.mContoBanca = value;

                    this.RaiseNotifyPropertyChanged("ContoBanca");
                }
            }
        }
        /// <summary>
        /// Numero conto
        /// </summary>
        [DataMember]
        public string NumeroConto
        {
            get
            {
                return this.mNumeroConto;
            }
            set
            {
                // No format or length check is applied; any string, null included, is accepted and
                // stored.
                if (this.mNumeroConto != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroConto");

                    this.mNumeroConto = value;

                    this.RaiseNotifyPropertyChanged("NumeroConto");
                }
            }
        }
        #endregion

    }
}
