/*
 * Bindable export description holding a schema name and an observable list of properties. Both
 * raise changing and changed notifications only when the new value differs from the current one.
 * The constructor starts Properties and AllSchemanOnDB as empty lists. IgnorePropertyCollection
 * and AllSchemanOnDB have no DataMember, so data contract serialization does not carry them.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class ExportEntity : AbstractBindableEntity
    {
        private String mSchemaName;
        private ObservableList<ExportProperty> mProperties;

        public ExportEntity()
        {
            this.Properties = new ObservableList<ExportProperty>();
            AllSchemanOnDB = new List<SchemaDescription>(); 
        }

        [DataMember()]
        public String SchemaName
        {
            get { return this.mSchemaName; }
            set
            {
                // String inequality compares by value, so assigning equal text raises no
                // notifications.
                if (this.mSchemaName != value)
                {
                    RaiseNotifyPropertyChanging("SchemaName");
                    this.mSchemaName = value;
                    RaiseNotifyPropertyChanged("SchemaName");
                }
            }
        }

        [DataMember()]
        public ObservableList<ExportProperty> Properties
        {
            get { return this.mProperties; }
            set
            {
                // Lists are compared by reference, so assigning a different list with equal
                // contents still notifies, while assigning the same instance again does not.
                if (this.mProperties != value)
                {
                    RaiseNotifyPropertyChanging("Properties");
                    this.mProperties = value;
                    RaiseNotifyPropertyChanged("Properties");
                }
            }
        }

        public SchemaDefaultInfos IgnorePropertyCollection { get; set; }

        public List<SchemaDescription> AllSchemanOnDB { get; set; }
    }
}
