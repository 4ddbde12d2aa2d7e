/*
 * Holds a query template: its name, date, local path, binary content and a mandatory flag, as a
 * serializable entity that raises change notifications. Each setter raises changing, stores the
 * value, then raises changed, and only when the value differs. Unlike the filter entity, none of
 * its members carries a Column attribute, only DataMember.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator {
   [DataContract()]
   public class DataQueryTemplateEntity : AbstractUpdatableEntity {
      private string mTemplateName;
      private DateTime mTemplateDate;
   	private string mLocalTemplatePath;
      private BinaryResultEntity mBinaryFile;
      private bool mIsMandatory;

      [DataMember]
      public string TemplateName {
         get { return mTemplateName; }
         set {
            if (mTemplateName != value) {
               RaiseNotifyPropertyChanging("TemplateName");
               mTemplateName = value;
               RaiseNotifyPropertyChanged("TemplateName");
            }
         }
      }

      [DataMember]
      public DateTime TemplateDate {
         get { return mTemplateDate; }
         set {
            // DateTime != compares ticks only, so a value that differs only in its Kind raises no
            // notification.
            if (mTemplateDate != value) {
               RaiseNotifyPropertyChanging("TemplateDate");
               mTemplateDate = value;
               RaiseNotifyPropertyChanged("TemplateDate");
            }
         }
      }

		[DataMember]
		public string LocalTemplatePath {
			get { return mLocalTemplatePath; }
			set {
				if (mLocalTemplatePath != value) {
					RaiseNotifyPropertyChanging("LocalTemplatePath");
					mLocalTemplatePath = value;
					RaiseNotifyPropertyChanged("LocalTemplatePath");
				}
			}
		}

		[DataMember]
      public BinaryResultEntity BinaryFile {
         get { return mBinaryFile; }
         set {
            // Replacing the binary content raises notifications here; changes made inside the held
            // object do not pass through this setter.
            if (mBinaryFile != value) {
               RaiseNotifyPropertyChanging("BinaryFile");
               mBinaryFile = value;
               RaiseNotifyPropertyChanged("BinaryFile");
            }
         }
      }

      [DataMember]
      public bool IsMandatory {
         get { return mIsMandatory; }
         set {
            if (mIsMandatory != value) {
               RaiseNotifyPropertyChanging("IsMandatory");
               mIsMandatory = value;
               RaiseNotifyPropertyChanged("IsMandatory");
            }
         }
      }
   }
}
