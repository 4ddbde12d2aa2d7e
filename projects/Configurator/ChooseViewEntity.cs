/*
 * Holds a modal dialog's list of views as a TempTable, and KnownType registers DisposableView for
 * the serializer.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(DisposableView))]
    public class ChooseViewEntity : AbstractModalEntity
    {
        /// <summary>
        /// No constructor sets this, so AvailableViews stays null until a caller assigns a table.
        /// </summary>
        private TempTable mAvailableViews;
        [DataMember]
        public TempTable AvailableViews
        {
            get { return mAvailableViews; }
            set
            {
                if (mAvailableViews != value)
                {
                    RaiseNotifyPropertyChanging("AvailableViews");
                    mAvailableViews = value;
                    RaiseNotifyPropertyChanged("AvailableViews");
                }
            }
        }

    }
}
