/*
 * Extends EMailEntity with a sender address, checked by EMailFormat, and a last-modified time;
 * both setters raise changing and changed notifications only when the value differs.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class IMAPEMailEntity : EMailEntity
    {
        private string mFrom;
        private DateTime mLastModified;

        [DataMember, Column(Name = "From")]
        [EMailFormat]
        public string From
        {
            get
            {
                return mFrom;
            }
            set
            {
                if (mFrom != value)
                {
                    RaiseNotifyPropertyChanging("From");
                    mFrom = value;
                    RaiseNotifyPropertyChanged("From");
                }
            }
        }

        /// <summary>
        /// LastModified maps to the column UltimaModifica, not to a column of its own name;
        /// DateTime values compare by value, so assigning an equal time raises nothing.
        /// </summary>
        [DataMember, Column(Name = "UltimaModifica")]
        public DateTime LastModified
        {
            get
            {
                return mLastModified;
            }
            set
            {
                if (mLastModified != value)
                {
                    RaiseNotifyPropertyChanging("LastModified");
                    mLastModified = value;
                    RaiseNotifyPropertyChanged("LastModified");
                }
            }
        }
    }
}
