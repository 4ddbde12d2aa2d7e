/*
 * Holds a card entity's counter flag, parent, description and visualization mode, each with change
 * notification, plus a plain SDP flag. Every notifying setter does nothing when the new value
 * equals the stored one. Otherwise it raises the changing event, stores the value and then raises
 * the changed event, so listeners see the old value first and the new one after.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPCardAutoEntity : SDPCardEntityBase
    {
        /// <summary>
        /// The defaults go through the notifying setters, so events can fire during construction.
        /// Description changes from null to an empty string here, so a new instance starts with an
        /// empty Description rather than null, even though the property is marked Required.
        /// </summary>
        public SDPCardAutoEntity() : base()
        {
            ControlVisualizationMode = VisualizationMode.Wrap;
            Description = string.Empty;
        }

        private bool mIsCounter;

        [DataMember]
        public bool IsCounter
        {
            get { return mIsCounter; }
            set
            {
                if (mIsCounter != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IsCounter));
                    mIsCounter = value;
                    RaiseNotifyPropertyChanged(nameof(IsCounter));
                }
            }
        }

        private string mParent;

        [DataMember, Required]
        public string Parent
        {
            get { return mParent; }
            set
            {
                if (mParent != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Parent));
                    mParent = value;
                    RaiseNotifyPropertyChanged(nameof(Parent));
                }
            }
        }
        private string mDescription;

        [DataMember, Required]
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Description));
                    mDescription = value;
                    RaiseNotifyPropertyChanged(nameof(Description));
                }
            }
        }

        private VisualizationMode mControlVisualizationMode;

        [DataMember]
        public VisualizationMode ControlVisualizationMode
        {
            get
            {
                return mControlVisualizationMode;
            }
            set
            {
                if (mControlVisualizationMode != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ControlVisualizationMode));
                    mControlVisualizationMode = value;
                    RaiseNotifyPropertyChanged(nameof(ControlVisualizationMode));
                }
            }
        }

        /// <summary>
        /// SDP is an auto-property with no notification, so changing it raises no changing or
        /// changed event, unlike every other member of this class.
        /// </summary>
        [DataMember]
        public bool SDP { get; set; }
    }
}
