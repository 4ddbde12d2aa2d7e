/*
 * Pairs a deployment, an executable name and a database source with an enabled flag, as a
 * serializable entity that raises change notifications. Each setter raises changing, stores the
 * value, then raises changed, and only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator {
   [DataContract]
   public class ExecutableSecurityEntity : AbstractUpdatableEntity {
      private int mIdDeployment;
      private string mExecutableName;
      private string mDBSource;
      private bool mEnabled;

      [DataMember, Column("IdDeployment")]
      public int IdDeployment {
         get { return mIdDeployment; }
         set {
            if (mIdDeployment != value) {
               RaiseNotifyPropertyChanging("IdDeployment");
               mIdDeployment = value;
               RaiseNotifyPropertyChanged("IdDeployment");
            }
         }
      }

      [DataMember, Column("ExecutableName")]
      public string ExecutableName {
         get { return mExecutableName; }
         set {
            if (mExecutableName != value) {
               RaiseNotifyPropertyChanging("ExecutableName");
               mExecutableName = value;
               RaiseNotifyPropertyChanged("ExecutableName");
            }
         }
      }

      [DataMember, Column("DBSource")]
      public string DBSource {
         get { return mDBSource; }
         set {
            if (mDBSource != value) {
               RaiseNotifyPropertyChanging("DBSource");
               mDBSource = value;
               RaiseNotifyPropertyChanged("DBSource");
            }
         }
      }

      /// <summary>
      /// Has DataMember but, unlike the other members, no Column attribute.
      /// </summary>
      [DataMember]
      public bool Enabled {
         get { return mEnabled; }
         set {
            if (mEnabled != value) {
               RaiseNotifyPropertyChanging("Enabled");
               mEnabled = value;
               RaiseNotifyPropertyChanged("Enabled");
            }
         }
      }
   }
}
