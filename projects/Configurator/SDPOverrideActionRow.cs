/*
 * Describes one override applied to a control property: the property name, the path that locates
 * it, a groups string and the override action. Each value is stored through a setter that raises
 * changing and changed notifications only when the value actually changes.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPOverrideActionRow : AbstractUpdatableEntity
    {
        /// <summary>
        /// Three string fields declared together; all of them start null.
        /// </summary>
        private string mPropertyName, mPath, mGroups;
        private ControlOverrideAction mOverrideAction;

        [DataMember]
        public string PropertyName
        {
            get { return mPropertyName; }
            set
            {
                if (mPropertyName != value)
                {
                    RaiseNotifyPropertyChanging("PropertyName");
                    mPropertyName = value;
                    RaiseNotifyPropertyChanged("PropertyName");
                }
            }
        }

        [DataMember]
        public string Path
        {
            get { return mPath; }
            set
            {
                if (mPath != value)
                {
                    RaiseNotifyPropertyChanging("Path");
                    mPath = value;
                    RaiseNotifyPropertyChanged("Path");
                }
            }
        }

        [DataMember]
        public string Groups
        {
            get { return mGroups;}
            set
            {
                if (mGroups != value)
                {
                    RaiseNotifyPropertyChanging("Groups");
                    mGroups = value;
                    RaiseNotifyPropertyChanged("Groups");
                }
            }
        }

        /// <summary>
        /// Computed on each read and not a data member. Path and PropertyName are joined with no
        /// separator, so "Header." and "Title" give "Header.Title", and a null part formats as
        /// empty. No notification is raised for it when either part changes.
        /// </summary>
        public string CompletePath => string.Format("{0}{1}", this.Path, this.PropertyName);

        [DataMember]
        public ControlOverrideAction OverrideAction
        {
            get
            {
                return mOverrideAction;
            }
            set
            {
                if (mOverrideAction != value)
                {
                    RaiseNotifyPropertyChanging("OverrideAction");
                    mOverrideAction = value;
                    RaiseNotifyPropertyChanged("OverrideAction");
                }
            }
        }
    }
}
