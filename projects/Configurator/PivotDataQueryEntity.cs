/*
 * Describes a pivot data query with its item, description, parent, type, flags, database sources,
 * SQL text and a list of field filters. The card validates the SQL through SqlSelectHelper, then
 * checks the filters for missing field names, missing views on multiple-selection filters and
 * field names used twice. Setters raise changing, store the value, then raise changed, and only
 * when the value differs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Configurator {
   [DataContract()]
   public class PivotDataQueryEntity : AbstractCardEntity {
      private string mItem;
      private string mDescription;
      private string mParent;
      private ItemType mItemType;
      private bool mEnabled;
      private bool mVisible;
      private string mDBSources;
      private bool mSDP;
      private string mSql;

      private ObservableList<DataQueryFilter> mFilters;

		/// <summary>
		/// Defaults: DBSources "Tutte", enabled, type PivotDataquery and an empty filter list, so
		/// Filters is not null on a new entity. Visible and SDP start false.
		/// </summary>
		public PivotDataQueryEntity () {
			DBSources = "Tutte";
			Enabled = true;
			ItemType = ItemType.PivotDataquery;
			Filters = new ObservableList<DataQueryFilter>();
	   }

		protected override void OnIsValid (MessageList messageList) {
			// The SQL messages come first and are bound to the "Sql" property. The filter checks
			// below add to the same list.
			messageList.AddRange(SqlSelectHelper.ValidateSql(Sql, "Sql"));
			if (Filters != null && Filters.Count > 0) {
				// Validate every filter's properties
				var noNameFilters = Filters.Where(a => String.IsNullOrEmpty(a.FieldName));
				// Each error is keyed "Filters.<index>". IndexOf gives the first occurrence, so
				// the same instance listed twice reports the same index.
				foreach (var badFilter in noNameFilters) {
					messageList.Add(new MessageItem("Impostare il nome del campo su cui eseguire il filtro",
						-1, "Filters." + Filters.IndexOf(badFilter), MessageType.Error));
				}

				// Only named filters are checked here, so a filter without a name is not reported
				// a second time. The {0} in the message is filled with the field name.
				var noViewNameFilters = Filters.Where(a => !String.IsNullOrEmpty(a.FieldName) &&
					a.FilterType == DataQueryFilterType.MultipleSelection && String.IsNullOrEmpty(a.ViewName));
				foreach (var badFilter in noViewNameFilters)
				{
					messageList.Add(new MessageItem("Impostare la vista da utilizzare per il filtro in multiselezione sul campo {0}", -1,
						"Filters." + Filters.IndexOf(badFilter), MessageType.Error, badFilter.FieldName));
				}

				// Groups named filters by lower-cased name, so "Data", "data" and "Cliente" give
				// one error, for key "data". One message is added per repeated name and it is not
				// tied to any property.
				var doubleFilters = Filters.Where(a => !String.IsNullOrEmpty(a.FieldName)).GroupBy(a => a.FieldName.ToLower()).Where(a => a.Count() > 1);
				
				foreach (var doubleFilter in doubleFilters)
				{
					messageList.Add(new MessageItem("Il filtro sul campo {0} è stato indicato più di una volta", -1, MessageType.Error, doubleFilter.Key));
				}

			}
		}

		[NoTemplate, Required, DataMember]
		public string Item {
			get { return mItem; }
			set {
				if (mItem != value) {
					RaiseNotifyPropertyChanging("Item");
					mItem = value;
					RaiseNotifyPropertyChanged("Item");
				}
			}
		}

		[Required, DataMember]
		public string Description {
			get { return mDescription; }
			set {
				if (mDescription != value) {
					RaiseNotifyPropertyChanging("Description");
					mDescription = value;
					RaiseNotifyPropertyChanged("Description");
				}
			}
		}

		[Required, DataMember]
		public string Parent {
			get { return mParent; }
			set {
				if (mParent != value) {
					RaiseNotifyPropertyChanging("Parent");
					mParent = value;
					RaiseNotifyPropertyChanged("Parent");
				}
			}
		}

		[DataMember]
		public ItemType ItemType {
			get { return mItemType; }
			set {
				if (mItemType != value) {
					RaiseNotifyPropertyChanging("ItemType");
					mItemType = value;
					RaiseNotifyPropertyChanged("ItemType");
				}
			}
		}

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

		[DataMember]
		public bool Visible {
			get { return mVisible; }
			set {
				if (mVisible != value) {
					RaiseNotifyPropertyChanging("Visible");
					mVisible = value;
					RaiseNotifyPropertyChanged("Visible");
				}
			}
		}

		[DataMember]
		public string DBSources {
			get { return mDBSources; }
			set {
				if (mDBSources != value) {
					RaiseNotifyPropertyChanging("DBSources");
					mDBSources = value;
					RaiseNotifyPropertyChanged("DBSources");
				}
			}
		}

		[DataMember]
		public bool SDP {
			get { return mSDP; }
			set {
				if (mSDP != value) {
					RaiseNotifyPropertyChanging("SDP");
					mSDP = value;
					RaiseNotifyPropertyChanged("SDP");
				}
			}
		}

		[DataMember]
		public string Sql {
			get { return mSql; }
			set {
				if (mSql != value) {
					RaiseNotifyPropertyChanging("Sql");
					mSql = value;
					RaiseNotifyPropertyChanged("Sql");
				}
			}
		}

		/// <summary>
		/// Can be set to null; OnIsValid then skips the filter checks.
		/// </summary>
		[DataMember]
      public ObservableList<DataQueryFilter> Filters {
         get { return mFilters; }
         set {
            if (mFilters != value) {
               RaiseNotifyPropertyChanging("Filters");
               mFilters = value;
               RaiseNotifyPropertyChanged("Filters");
            }
         }
      }
	}
}
