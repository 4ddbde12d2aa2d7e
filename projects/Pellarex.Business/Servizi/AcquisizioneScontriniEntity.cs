/*
 * Holds the acquisition date for an action entity. The setter raises a changing notice, stores the
 * value, then raises a changed notice, and does nothing when the new date equals the stored one.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
namespace Pellarex.Servizi
{
    [DataContract(Namespace= "http://www.pellarex.it/entity")]
    public class AcquisizioneScontriniEntity : AbstractActionViewEntity
    {
        #region Members

        private DateTime mDataAcquisizione;

        #endregion

        #region Properties

        [DataMember]
        [Required]
        public DateTime DataAcquisizione
        {
            get { return this.mDataAcquisizione; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // counts as unchanged and the old Kind is kept.
                if (this.mDataAcquisizione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataAcquisizione");
                    this.mDataAcquisizione = value;
                    this.RaiseNotifyPropertyChanged("DataAcquisizione");
                }
            }
        }

        #endregion
    }
}
