/*
 * Holds the descriptive fields of a file entry as change-notifying string and boolean properties.
 * Each setter raises changing and changed notifications only when the new value differs from the
 * stored one. No value is parsed or checked against the others.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    public class ServerFileEntry : AbstractBindableEntity
    {
        private String mName;
        [DataMember]
        public String Name
        {
            get { return mName; }
            set
            {
                // String != compares ordinally, so a name that differs only in case counts as a
                // change and raises both notifications.
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        private String mFullPath;
        [DataMember]
        public String FullPath
        {
            get { return mFullPath; }
            set
            {
                if (mFullPath != value)
                {
                    RaiseNotifyPropertyChanging("FullPath");
                    mFullPath = value;
                    RaiseNotifyPropertyChanged("FullPath");
                }
            }
        }

        /// <summary>
        /// Free text; no fixed set of type values is enforced here.
        /// </summary>
        private String mType;
        [DataMember]
        public String Type
        {
            get { return mType; }
            set
            {
                if (mType != value)
                {
                    RaiseNotifyPropertyChanging("Type");
                    mType = value;
                    RaiseNotifyPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Size is text, not a number, so it sorts and compares as a string: "10" orders before
        /// "9".
        /// </summary>
        private String mSize;
        [DataMember]
        public String Size
        {
            get { return mSize; }
            set
            {
                if (mSize != value)
                {
                    RaiseNotifyPropertyChanging("Size");
                    mSize = value;
                    RaiseNotifyPropertyChanged("Size");
                }
            }
        }

        /// <summary>
        /// Stored apart from FullPath; nothing here keeps the two consistent when either one
        /// changes.
        /// </summary>
        private String mParentFolder;
        [DataMember]
        public String ParentFolder
        {
            get { return mParentFolder; }
            set
            {
                if (mParentFolder != value)
                {
                    RaiseNotifyPropertyChanging("ParentFolder");
                    mParentFolder = value;
                    RaiseNotifyPropertyChanged("ParentFolder");
                }
            }
        }

        /// <summary>
        /// Starts false and changes only by explicit assignment.
        /// </summary>
        private Boolean mUnderExtensionFolder;
        [DataMember]
        public Boolean UnderExtensionFolder
        {
            get { return mUnderExtensionFolder; }
            set
            {
                if (mUnderExtensionFolder != value)
                {
                    RaiseNotifyPropertyChanging("UnderExtensionFolder");
                    mUnderExtensionFolder = value;
                    RaiseNotifyPropertyChanged("UnderExtensionFolder");
                }
            }
        }
    }
}
