/*
 * Carries the state of an extensions update as change-notifying properties: three version strings,
 * a flag to force XML updates and a Feedbacks list of log items. Setters notify only on a real
 * change. UpdateExtensionsToken is a separate plain pair of a parameterless callback and a success
 * flag.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class UpdateExtensionsEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Version strings are kept as text and compared ordinally by the setter; nothing here
        /// parses or orders them as versions.
        /// </summary>
        private String mSDKConfigVersion;
        [DataMember]
        public String SDKConfigVersion
        {
            get { return mSDKConfigVersion; }
            set
            {
                if (mSDKConfigVersion != value)
                {
                    RaiseNotifyPropertyChanging("SDKConfigVersion");
                    mSDKConfigVersion = value;
                    RaiseNotifyPropertyChanged("SDKConfigVersion");
                }
            }
        }

        private String mSDPConfigVersion;
        [DataMember]
        public String SDPConfigVersion
        {
            get { return mSDPConfigVersion; }
            set
            {
                if (mSDPConfigVersion != value)
                {
                    RaiseNotifyPropertyChanging("SDPConfigVersion");
                    mSDPConfigVersion = value;
                    RaiseNotifyPropertyChanged("SDPConfigVersion");
                }
            }
        }

        private String mProductVersion;
        [DataMember]
        public String ProductVersion
        {
            get { return mProductVersion; }
            set
            {
                if (mProductVersion != value)
                {
                    RaiseNotifyPropertyChanging("ProductVersion");
                    mProductVersion = value;
                    RaiseNotifyPropertyChanged("ProductVersion");
                }
            }
        }

        /// <summary>
        /// This property has no DataMember attribute, so DataContractSerializer leaves it out, and
        /// a deserialized instance always has false here.
        /// </summary>
        private Boolean mForceUpdateXMLs;
        public Boolean ForceUpdateXMLs
        {
            get { return mForceUpdateXMLs; }
            set
            {
                if (mForceUpdateXMLs != value)
                {
                    RaiseNotifyPropertyChanging("ForceUpdateXMLs");
                    mForceUpdateXMLs = value;
                    RaiseNotifyPropertyChanged("ForceUpdateXMLs");
                }
            }
        }

        /// <summary>
        /// Not initialized anywhere here, so it is null until a list is assigned; items added later
        /// don't pass through this setter.
        /// </summary>
        private ObservableList<UpdateStructureLogItemEntity> mFeedbacks;
        [DataMember]
        public ObservableList<UpdateStructureLogItemEntity> Feedbacks
        {
            get { return mFeedbacks; }
            set
            {
                if (mFeedbacks != value)
                {
                    RaiseNotifyPropertyChanging("Feedbacks");
                    mFeedbacks = value;
                    RaiseNotifyPropertyChanged("Feedbacks");
                }
            }
        }
    }

    public class UpdateExtensionsToken
    {
        /// <summary>
        /// An Action taking no parameters. It is null until assigned, and invoking it unset throws
        /// NullReferenceException.
        /// </summary>
        public Action Callback { get; set; }
        public Boolean Success { get; set; }
    }
}
