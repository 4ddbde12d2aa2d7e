/*
 * Defines a temp table row that pairs an article code with a decimal amount. Both setters raise a
 * changing notice, store the value, then raise a changed notice, and do nothing when the new value
 * equals the old.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
	public class RigaAcquistiSpese : AbstractTempTableItem
    {
        #region Members

        private String mCodArt;
        private decimal mImporto;
        #endregion
        #region Properties

        [DataMember]
        [Column(Name="CodArt")]
        public String CodArt
        {
            get { return this.mCodArt; }
            set
            {
                if (this.mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }
        [DataMember]
        [Column(Name="Importo")]
        public decimal Importo
        {
            get { return this.mImporto; }
            set
            {
                // Decimal equality ignores scale: moving from 5.0 to 5.00 is no change, so the
                // stored value keeps its original scale.
                if (this.mImporto != value)
                {
                    this.RaiseNotifyPropertyChanging("Importo");
                    this.mImporto = value;
                    this.RaiseNotifyPropertyChanged("Importo");
                }
            }
        }

        #endregion
    }
}
