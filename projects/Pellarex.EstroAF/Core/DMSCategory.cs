/*
 * Bindable record for a document category with an ID, a name and a selection flag. The ID and Name
 * setters announce a change only when the value differs: they raise the changing event before
 * storing and the changed event after.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DMSCategory : AbstractParamEntity
    {
        private int mIDCategory;
        [DataMember]
        [Column(Name="IDCategoria")]
        public int IDCategory
        {
            get
            {
                return this.mIDCategory;
            }
            set
            {
                if (this.mIDCategory != value)
                {
                    this.RaiseNotifyPropertyChanging("IDCategory");
                    this.mIDCategory = value;
                    this.RaiseNotifyPropertyChanged("IDCategory");
                }
            }
        }

        private string mName;
        [DataMember]
        [Column(Name = "Nome")]
        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                if (this.mName != value)
                {
                    this.RaiseNotifyPropertyChanging("Name");
                    this.mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Unlike ID and Name, Checked is a plain auto-property and raises no change notification,
        /// so bound views are not told when it changes.
        /// </summary>
        [DataMember]
        public bool Checked { get; set; }      

    }
}
