/*
 * An updatable entity that pairs an account code, mapped to CodConto, with a decimal difference.
 * Both setters raise changing and changed notifications only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class SquadratureAmmortamenti : AbstractUpdatableEntity
    {
        private string mConto;
        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get { return this.mConto; }
            set
            {
                if (this.mConto != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale. With 1.0 stored, assigning 1.00 counts as equal, so no
        /// notification fires and the stored value keeps its one decimal place.
        /// </summary>
        private decimal mDifferenza;
        [DataMember]
        [Column(Name = "Differenza")]
        public decimal Differenza
        {
            get { return this.mDifferenza; }
            set
            {
                if (this.mDifferenza != value)
                {
                    this.RaiseNotifyPropertyChanging("Differenza");
                    this.mDifferenza = value;
                    this.RaiseNotifyPropertyChanged("Differenza");
                }
            }
        }
    }
}
