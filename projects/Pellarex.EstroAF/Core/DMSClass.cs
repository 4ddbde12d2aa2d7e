/*
 * Bindable record for a document class, holding its ID, name, description, a selection flag and
 * its category ID. Every setter follows the same pattern. It compares the new value with the
 * stored one and returns without events when they are equal. Otherwise it raises the changing
 * notification, stores the value, then raises the changed notification, so listeners see the old
 * value in the first event and the new one in the second.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DMSClass : AbstractParamEntity
    {
        private int mIDClass;
        [DataMember]
        [Column(Name="IDClasse")]
        public int IDClass
        {
            get
            {
                return this.mIDClass;
            }
            set
            {
                if (this.mIDClass != value)
                {
                    this.RaiseNotifyPropertyChanging("IDClass");
                    this.mIDClass = value;
                    this.RaiseNotifyPropertyChanged("IDClass");
                }
            }
        }

        private string mName;
        [DataMember]
        [Column(Name="Nome")]
        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                // Strings compare by value with !=, so assigning an equal string from a different
                // instance raises no events. Null and an empty string count as different and do
                // raise them.
                if (this.mName != value)
                {
                    this.RaiseNotifyPropertyChanging("Name");
                    this.mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        private string mDescription;
        [DataMember]
        [Column(Name="Descrizione")]
        public string Description
        {
            get
            {
                return this.mDescription;
            }
            set
            {
                if (this.mDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    this.mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Unlike the other four properties, Checked has no column attribute, though it is still
        /// serialized and still notifies.
        /// </summary>
        private bool mChecked;
        [DataMember]
        public bool Checked
        {
            get
            {
                return this.mChecked;
            }
            set
            {
                if (this.mChecked != value)
                {
                    this.RaiseNotifyPropertyChanging("Checked");
                    this.mChecked = value;
                    this.RaiseNotifyPropertyChanged("Checked");
                }
            }
        }

        /// <summary>
        /// Carries the same column name as DMSCategory.IDCategory, so it holds a value of that same
        /// column for this class.
        /// </summary>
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

              

    }
}
