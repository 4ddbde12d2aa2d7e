/*
 * Holds a TempTable of bank rows, a distinta date and a warning flag; the date and the table raise
 * Changing then Changed only when an assigned value differs from the stored one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PortafoglioBancheAnticipiEntity : AbstractModalEntity
    {
        private TempTable mRigheBanche;
        private DateTime mDataDistinta;

        public PortafoglioBancheAnticipiEntity()
        {
            // Assigns through the setter rather than the field, so unless the application date
            // equals default(DateTime) the change notifications already fire during construction.
            DataDistinta = UserContext.Current.DataApplicazione;
        }

        [DataMember]
        public TempTable RigheBanche
        {
            get
            {
                return mRigheBanche;
            }
            set
            {
                if (mRigheBanche != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheBanche");
                    mRigheBanche = value;
                    this.RaiseNotifyPropertyChanged("RigheBanche");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Read")]
        public DateTime DataDistinta
        {
            get
            {
                return mDataDistinta;
            }
            set
            {
                if (mDataDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    this.RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// A plain auto-property: setting it raises no change notification, unlike the two
        /// properties above.
        /// </summary>
        [DataMember]
        public Boolean WarningBanchePrincipali
        {
            get;
            set;
        }
    }
}
