/*
 * Holds one user's note, with its tenant, ID, user name, text and last update time. On the wire
 * the members use the short DataMember names C1 to C5, except IDTenant, which keeps its own name.
 * Only the Postit setter raises change notifications. When the text really changes it notifies
 * Postit and then ShortDescription, because ShortDescription is computed from the same field. The
 * PropertyChanged event is exposed only through the explicit INotifyPropertyChanged
 * implementation.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    [SerializableAttribute]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class UserPostit : IUpdatableEntity, INotifyPropertyChanged
    {
        private EntityState mRowState;
        private int mID;
        private string mUserName;
        private string mPostit;
        private DateTime mLastUpdate;

        [DataMember(Name = "C1")]
        public EntityState State
        {
            get { return mRowState; }
            set { mRowState = value; }
        }

        [DataMember]
        [ColumnAttribute(Name = "IDTenant")]
        public int IDTenant
        {
            get;
            set;
        }

        [DataMember(Name = "C2")]
        [ColumnAttribute(Name = "ID")]
        public int ID
        {
            get { return mID; }
            set { mID = value; }
        }

        [DataMember(Name = "C3")]
        [ColumnAttribute(Name = "UserName")]
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }
        [DataMember(Name = "C4")]
        [ColumnAttribute(Name = "PostitText")]
        [DisplayName("Testo")]
        public string Postit
        {
            get { return mPostit; }
            set 
            {
                // Compares before assigning, so setting the same text again fires no events.
                if (mPostit != value)
                {
                    mPostit = value;

                    NotifyPropertyChanged("Postit");
                    NotifyPropertyChanged("ShortDescription");
                }
            }
        }

        [DataMember(Name = "C5")]
        [ColumnAttribute(Name = "LastUpdate")]
        public DateTime LastUpdate
        {
            get { return mLastUpdate; }
            set { mLastUpdate = value; }
        }

        /// <summary>
        /// Not a DataMember and has no column, because it is computed on each read. Example: a
        /// 25-character text returns its first 20 characters plus three dots. A text of 20
        /// characters or fewer, an empty string or null comes back unchanged.
        /// </summary>
        public string ShortDescription
        {
            get
            {
                if (!string.IsNullOrEmpty(mPostit) && mPostit.Length > 20)
                {
                    return mPostit.Substring(0, 20) + "...";
                }

                return mPostit;
            }
        }

        #region INotifyPropertyChanged Members

        private event PropertyChangedEventHandler mPropertyChanged;
        /// <summary>
        /// Because this is an explicit implementation, subscribers must hold an
        /// INotifyPropertyChanged reference to attach. Handlers are kept in the private
        /// mPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                mPropertyChanged += value;
            }
            remove
            {
                mPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
