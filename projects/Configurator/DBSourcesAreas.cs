/*
 * Bindable record of an area code and its description that can be serialized as a data contract.
 * Area maps to the CodArea column and Descrizione to Description, and each setter raises changing
 * and changed notifications only when the new string differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class DBSourcesAreas : AbstractBindableEntity
    {
        private string mArea;
        [DataMember]
        [Column(Name = "CodArea")]
        public string Area
        {
            get { return mArea; }
            set
            {
                // String != compares by value, so assigning an equal string raises no
                // notification.
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging("Area");
                    mArea = value;
                    RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Description")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
}
