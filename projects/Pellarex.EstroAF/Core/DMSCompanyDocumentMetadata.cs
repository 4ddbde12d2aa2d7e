/*
 * Bindable metadata entry that extends DMSDocInfoMetadata with the UI control type used to edit
 * it, a control source, a mandatory flag, the current value and a default held as text. Setters
 * raise the changing notification, store the value, then raise the changed notification, and they
 * skip all three when the value is unchanged.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DMSCompanyDocumentMetadata : DMSDocInfoMetadata
    {
        private DMSUIControlType mUIControlType;
        [DataMember]
        [Column(Name = "TipoControllo")]
        public DMSUIControlType UIControlType
        {
            get
            {
                return this.mUIControlType;
            }
            set
            {
                if (this.mUIControlType != value)
                {
                    this.RaiseNotifyPropertyChanging("UIControlType");
                    this.mUIControlType = value;
                    this.RaiseNotifyPropertyChanged("UIControlType"); 
                }
            }
        }

        private string mControlSource;
        [DataMember]
        [Column(Name = "SorgenteControllo")]
        public string ControlSource
        {
            get
            {
                return this.mControlSource;
            }
            set
            {
                if (this.mControlSource != value)
                {
                    this.RaiseNotifyPropertyChanging("ControlSource");
                    this.mControlSource = value;
                    this.RaiseNotifyPropertyChanged("ControlSource");
                }
            }
        }

        private bool mMandatory;
        [DataMember]
        [Column(Name = "Obbligatorio")]
        public bool Mandatory
        {
            get
            {
                return this.mMandatory;
            }
            set
            {
                if (this.mMandatory != value)
                {
                    this.RaiseNotifyPropertyChanging("Mandatory");
                    this.mMandatory = value;
                    this.RaiseNotifyPropertyChanged("Mandatory");
                }
            }
        }

        /// <summary>
        /// The data-member attribute sits on the private field, so serialization reads and writes
        /// mDataValue directly and the setter's notifications do not fire during deserialization.
        /// </summary>
        [DataMember]
        private object mDataValue;
        public object DataValue
        {
            get
            {
                return this.mDataValue;
            }
            set
            {
                // With object operands, != compares references, and each assignment of a value
                // type boxes it anew. Setting DataValue to 5 twice therefore produces two distinct
                // boxes and raises both notifications each time; only the same reference, or null
                // over null, is skipped.
                if (this.mDataValue != value)
                {
                    this.RaiseNotifyPropertyChanging("DataValue");
                    this.mDataValue = value;
                    this.RaiseNotifyPropertyChanged("DataValue");
                }
            }
        }

        /// <summary>
        /// Default is always a string whatever the control type, while DataValue is an object; this
        /// class does no conversion between the two.
        /// </summary>
        private string mDefault;
        [DataMember]
        [Column(Name="ValoreDefault")]
        public string Default
        {
            get
            {
                return this.mDefault;
            }
            set
            {
                if (this.mDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("Default");
                    this.mDefault = value;
                    this.RaiseNotifyPropertyChanged("Default");
                }
            }
        }
    }
}
