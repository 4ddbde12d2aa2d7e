/*
 * Holds a standard report file entry as an id and a name, each stored under its own column and
 * raising changing and changed notifications only when the assigned value differs.
 */
using System;

namespace Pellarex.EstroAF.Online
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class WebRestStandardPbxFileEntity : AbstractUpdatableEntity, ICloneable
    {
        private int mIDPbx;
        private string mName;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDPbx")]
        public int IDPbx
        {
            get
            {
                return this.mIDPbx;
            }
            set
            {
                // Setting the same id again leaves the field and the listeners untouched.
                if ((this.mIDPbx != value))
                {
                    this.RaiseNotifyPropertyChanging("IDPbx");
                    this.mIDPbx = value;
                    this.RaiseNotifyPropertyChanged("IDPbx");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Name")]
        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                if ((this.mName != value))
                {
                    this.RaiseNotifyPropertyChanging("Name");
                    this.mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }
    }
}
