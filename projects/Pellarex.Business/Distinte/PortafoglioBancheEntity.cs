/*
 * Holds a TempTable of bank rows, a distinta date and a warning flag as a serializable data
 * contract. The date defaults to the application date of the current user context.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class PortafoglioBancheEntity : AbstractModalEntity
    {
        #region Variabile

        private TempTable mRigheBanche;
        private DateTime mDataDistinta;


        #endregion


        /// <summary>
        /// The date is assigned through the setter, so the notifications fire during construction
        /// whenever DataApplicazione differs from default(DateTime).
        /// </summary>
        public PortafoglioBancheEntity()
        {
            this.DataDistinta = UserContext.Current.DataApplicazione;
        }

        [DataMember]
        public TempTable RigheBanche
        {
            get => this.mRigheBanche;
            set
            {
                if (this.mRigheBanche != value)
                {
                    // Names here are string literals rather than Constants.Fields, so renaming the
                    // property means changing these strings too.
                    this.RaiseNotifyPropertyChanging("RigheBanche");
                    this.mRigheBanche = value;
                    this.RaiseNotifyPropertyChanged("RigheBanche");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Read")]
        public DateTime DataDistinta
        {
            get => this.mDataDistinta;
            set
            {
                if (this.mDataDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDistinta");
                    this.mDataDistinta = value;
                    this.RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// This auto-property raises no change notifications when set.
        /// </summary>
        [DataMember]
        public Boolean WarningBanchePrincipali { get; set; }
    }
}
