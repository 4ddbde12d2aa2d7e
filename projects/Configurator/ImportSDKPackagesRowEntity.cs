/*
 * Represents one row of a packages list with a name, version, description and two flags, Enabled
 * and NotProperlyInstalled. Every property is a data member whose setter raises changing and
 * changed notifications only when the value actually changes. Listeners are therefore told about
 * each changed property by name.
 */
namespace Configurator {
    using System;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    


    /// <summary>
    /// Derives from AbstractBindableEntity and has no constructor, so the strings start as null and
    /// both flags as false.
    /// </summary>
    [
    DataContract()]
    public class ImportSDKPackagesRowEntity : AbstractBindableEntity {
        
        private string mName;
        
        private string mVersion;
        
        private bool mEnabled;
        
        private string mDescription;
        
        private bool mNotProperlyInstalled;

        [DataMember()]
        public string Name {
            get {
                return this.mName;
            }
            set {
                // Each notification names its property by a string literal, so that literal must
                // match the property name exactly; renaming a property without updating the
                // literal leaves listeners watching the old name.
                if ((this.mName != value)) {
                    this.RaiseNotifyPropertyChanging("Name");
                    this.mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }
        
        [DataMember()]
        public string Version {
            get {
                return this.mVersion;
            }
            set {
                if ((this.mVersion != value)) {
                    this.RaiseNotifyPropertyChanging("Version");
                    this.mVersion = value;
                    this.RaiseNotifyPropertyChanged("Version");
                }
            }
        }
        
        [DataMember()]
        public bool Enabled {
            get {
                return this.mEnabled;
            }
            set {
                if ((this.mEnabled != value)) {
                    this.RaiseNotifyPropertyChanging("Enabled");
                    this.mEnabled = value;
                    this.RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }
        
        [DataMember()]
        public string Description {
            get {
                return this.mDescription;
            }
            set {
                if ((this.mDescription != value)) {
                    this.RaiseNotifyPropertyChanging("Description");
                    this.mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }
        
        [DataMember()]
        public bool NotProperlyInstalled {
            get {
                return this.mNotProperlyInstalled;
            }
            set {
                // Comparing bools with != means setting a flag to its current value raises
                // nothing.
                if ((this.mNotProperlyInstalled != value)) {
                    this.RaiseNotifyPropertyChanging("NotProperlyInstalled");
                    this.mNotProperlyInstalled = value;
                    this.RaiseNotifyPropertyChanged("NotProperlyInstalled");
                }
            }
        }
    }
}
