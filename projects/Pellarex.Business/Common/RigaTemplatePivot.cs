/*
 * Persisted row of a saved pivot layout: a name, a modification timestamp, a default flag and the
 * layout settings as a string, each mapped by Column to a storage column whose name differs from
 * the property in three of the four cases. Setters raise changing and changed notifications only
 * when the value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common {
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaTemplatePivot : AbstractUpdatableEntity {

        public RigaTemplatePivot() { }

        private string mLayoutName;
        [DataMember]
        [Column("LayoutName")]
        public string LayoutName {
            get { return mLayoutName; }
            set {
                if (mLayoutName != value) {
                    RaiseNotifyPropertyChanging("LayoutName");
                    mLayoutName = value;
                    RaiseNotifyPropertyChanged("LayoutName");
                }
            }
        }

        private DateTime mUltimaModifica;
        [DataMember]
        [Column("DateModified")]
        public DateTime UltimaModifica {
            get { return mUltimaModifica; }
            set {
                // DateTime inequality compares ticks only, so a value differing just in Kind
                // raises no notifications.
                if (mUltimaModifica != value) {
                    RaiseNotifyPropertyChanging("UltimaModifica");
                    mUltimaModifica = value;
                    RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }
        }

        private bool mDefault;
        [DataMember]
        [Column("IsDefault")]
        public bool Default {
            get { return mDefault; }
            set {
                if (mDefault != value) {
                    RaiseNotifyPropertyChanging("Default");
                    mDefault = value;
                    RaiseNotifyPropertyChanged("Default");
                }
            }
        }

        private string mLayoutXML;
        [DataMember]
        [Column("PivotSettings")]
        public string LayoutXML {
            get { return mLayoutXML; }
            set {
                if (mLayoutXML != value) {
                    RaiseNotifyPropertyChanging("LayoutXML");
                    mLayoutXML = value;
                    RaiseNotifyPropertyChanged("LayoutXML");
                }
            }
        }
    }

}
