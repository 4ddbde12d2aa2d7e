using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base of the entity types that EFFactory builds at run time for the OData feeds.
    /// </summary>
    [DataContract]
    public abstract class DynamicEntity : INotifyPropertyChanged
    {
        public abstract event PropertyChangedEventHandler PropertyChanged;

        public abstract void OnPropertyChanged(string propertyName);
    }
}
