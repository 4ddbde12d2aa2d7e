/*
 * Raises PropertyChanged with the changed property's name for every subscriber, which fulfils the
 * DynamicEntity notification contract; with no subscribers the call does nothing.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class BaseDynamicEntity : DynamicEntity
    {

        public override event PropertyChangedEventHandler PropertyChanged;

        public override void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
