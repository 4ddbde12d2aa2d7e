/*
 * Holds one row of account-level asset figures as a temp-table item. Each property is read from
 * the result column named in its Column attribute and is marked as a data member. Every setter
 * works the same way: an equal value is ignored; otherwise the changing notification is raised,
 * the field is stored and the changed notification follows. TotaleImmobilizzi, TotaleCespiti and
 * Squadratura are stored independently, and nothing here keeps them consistent with one another.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class ContiImmobilizzi
                : AbstractTempTableItem
    {

        #region Entity properties

        #region Conto
        /// <summary>
        /// Codice del conto
        /// </summary>
        [DataMember]
        [Column(Name = ("CodConto"))]
        public string Conto
        {
            // The property is filled from the column CodConto, not from a column called Conto, so
            // renaming the property does not change the mapping but editing the Column name does.
            get { return mConto; }
            set
            {
                // Strings compare by value with !=, so assigning an equal string, or null over
                // null, raises no notifications.
                if (mConto != value)
                {
                    // Changing is raised while the field still holds the old value, so handlers
                    // can read it; Changed is raised only after the new value is in place.
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
                }
            }
        }
        private string mConto;

        #endregion
        #region DescrizioneConto
        /// <summary>
        /// Descrizione del conto
        /// </summary>
        [DataMember]
        [Column(Name = ("DescrizioneConto"))]
        public string DescrizioneConto
        {
            get { return mDescrizioneConto; }
            set
            {
                if (mDescrizioneConto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneConto");
                    mDescrizioneConto = value;
                    RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }
        private string mDescrizioneConto;

        #endregion
        #region TotaleImmobilizzi
        /// <summary>
        /// Totale immobilizzi
        /// </summary>
        [DataMember]
        [Column(Name = ("TotaleImmobilizzi"))]
        public decimal TotaleImmobilizzi
        {
            get { return mTotaleImmobilizzi; }
            set
            {
                // Decimal != compares numeric value and ignores scale: holding 5.0m and assigning
                // 5.00m counts as equal, so the stored 5.0m stays and no events fire.
                if(mTotaleImmobilizzi != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImmobilizzi");
                    mTotaleImmobilizzi = value;
                    RaiseNotifyPropertyChanged("TotaleImmobilizzi");
                }
            }
        }
        private decimal mTotaleImmobilizzi;

        #endregion
        #region TotaleCespiti
        /// <summary>
        /// totale cespiti
        /// </summary>
        [DataMember]
        [Column(Name = ("TotaleCespiti"))]
        public decimal TotaleCespiti
        {
            get { return mTotaleCespiti; }
            set
            {
                if (mTotaleCespiti != value)
                {
                    RaiseNotifyPropertyChanging("TotaleCespiti");
                    mTotaleCespiti = value;
                    RaiseNotifyPropertyChanged("TotaleCespiti");
                }
            }
        }
        private decimal mTotaleCespiti;

        #endregion
        #region Squadratura
        /// <summary>
        /// Squadratura
        /// </summary>
        [DataMember]
        [Column(Name = ("Squadratura"))]
        public decimal Squadratura
        {
            get { return mSquadratura; }
            set
            {
                // Squadratura is not derived from the two totals above; whoever fills the row must
                // supply it.
                if (mSquadratura != value)
                {
                    RaiseNotifyPropertyChanging("Squadratura");
                    mSquadratura = value;
                    RaiseNotifyPropertyChanged("Squadratura");
                }
            }
        }
        private decimal mSquadratura;

        #endregion


        #endregion

    }
}
