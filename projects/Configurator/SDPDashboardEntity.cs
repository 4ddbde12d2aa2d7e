/*
 * Describes one dashboard chart: its query, table, key and ordering, plus an optional drill-down
 * made of a linked item, a link field and a detail query with its own table, key, ordering and
 * parameter. It also records the chart type, the data sources and groups it applies to, an enabled
 * flag, a file name and a text item for the query. There is no constructor, so every string starts
 * null, Enabled starts false, DBSources starts null and the enums start at their default values.
 * OnIsValid enforces all-or-nothing on the drill-down settings.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
	[DataContract]
	public class SDPDashboardEntity
			: AbstractCardEntity
	{
		string mItemName;
		string mTitle;
		string mDescription;
		ChartType mChartType;
		string mSql;
		string mTablename;
		string mPkName;
		string mOrderBy;
		string mLinkItemName;
		string mLinkField;
		string mDetailSql;
		string mDetailTableName;
		string mDetailPkName;
		string mDetailOrderBy;
		string mDetailParameter;
		DataType mDetailParameterType;
		ObservableList<DisposableDB> mDBSources;
		string mGroups;
		bool mEnabled;
		string mFile;
		TextItem mSqlInfo;

		/// <summary>
		/// The Column attribute gives this property the name Item.
		/// </summary>
		[DataMember]
		[Required]
		[Column(Name = "Item")]
		public string ItemName
		{
			get { return mItemName; }
			set
			{
				// String comparison here is by value and case-sensitive, so changing only the
				// letter case still raises both notifications.
				if (mItemName != value)
				{
					RaiseNotifyPropertyChanging("ItemName");
					mItemName = value;
					RaiseNotifyPropertyChanged("ItemName");
				}
			}
		}

		[DataMember]
		[Required]
		public string Title
		{
			get { return mTitle; }
			set
			{
				if (mTitle != value)
				{
					RaiseNotifyPropertyChanging("Title");
					mTitle = value;
					RaiseNotifyPropertyChanged("Title");
				}
			}
		}

		[DataMember]
		[StringLen(100)]
		public string Description
		{
			get { return mDescription; }
			set
			{
				if (mDescription != value)
				{
					RaiseNotifyPropertyChanging("Description");
					mDescription = value;
					RaiseNotifyPropertyChanged("Description");
				}
			}
		}

		[DataMember]
		public ChartType ChartType
		{
			get { return mChartType; }
			set
			{
				if (mChartType != value)
				{
					RaiseNotifyPropertyChanging("ChartType");
					mChartType = value;
					RaiseNotifyPropertyChanged("ChartType");
				}
			}
		}

		/// <summary>
		/// Main chart query. It is marked Required, and OnIsValid here does not check it.
		/// </summary>
		[DataMember]
		[Required]
		public string Sql
		{
			get { return mSql; }
			set
			{
				if (mSql != value)
				{
					RaiseNotifyPropertyChanging("Sql");
					mSql = value;
					RaiseNotifyPropertyChanged("Sql");
				}
			}
		}

		[DataMember]
		[Required]
		public string Tablename
		{
			get { return mTablename; }
			set
			{
				if (mTablename != value)
				{
					RaiseNotifyPropertyChanging("Tablename");
					mTablename = value;
					RaiseNotifyPropertyChanged("Tablename");
				}
			}
		}

		[DataMember]
		[Required]
		public string PkName
		{
			get { return mPkName; }
			set
			{
				if (mPkName != value)
				{
					RaiseNotifyPropertyChanging("PkName");
					mPkName = value;
					RaiseNotifyPropertyChanged("PkName");
				}
			}
		}

		[DataMember]
		public string OrderBy
		{
			get { return mOrderBy; }
			set
			{
				if (mOrderBy != value)
				{
					RaiseNotifyPropertyChanging("OrderBy");
					mOrderBy = value;
					RaiseNotifyPropertyChanged("OrderBy");
				}
			}
		}

		/// <summary>
		/// First of the drill-down fields. Setting any one of LinkItemName, LinkField, DetailSql,
		/// DetailTableName or DetailPkName makes OnIsValid demand all of them plus DetailParameter.
		/// </summary>
		[DataMember]
		public string LinkItemName
		{
			get { return mLinkItemName; }
			set
			{
				if (mLinkItemName != value)
				{
					RaiseNotifyPropertyChanging("LinkItemName");
					mLinkItemName = value;
					RaiseNotifyPropertyChanged("LinkItemName");
				}
			}
		}

		[DataMember]
		public string LinkField
		{
			get { return mLinkField; }
			set
			{
				if (mLinkField != value)
				{
					RaiseNotifyPropertyChanging("LinkField");
					mLinkField = value;
					RaiseNotifyPropertyChanged("LinkField");
				}
			}
		}

		[DataMember]
		public string DetailSql
		{
			get { return mDetailSql; }
			set
			{
				if (mDetailSql != value)
				{
					RaiseNotifyPropertyChanging("DetailSql");
					mDetailSql = value;
					RaiseNotifyPropertyChanged("DetailSql");
				}
			}
		}

		[DataMember]
		public string DetailTableName
		{
			get { return mDetailTableName; }
			set
			{
				if (mDetailTableName != value)
				{
					RaiseNotifyPropertyChanging("DetailTableName");
					mDetailTableName = value;
					RaiseNotifyPropertyChanged("DetailTableName");
				}
			}
		}

		[DataMember]
		public string DetailPkName
		{
			get { return mDetailPkName; }
			set
			{
				if (mDetailPkName != value)
				{
					RaiseNotifyPropertyChanging("DetailPkName");
					mDetailPkName = value;
					RaiseNotifyPropertyChanged("DetailPkName");
				}
			}
		}

		[DataMember]
		public string DetailOrderBy
		{
			get { return mDetailOrderBy; }
			set
			{
				if (mDetailOrderBy != value)
				{
					RaiseNotifyPropertyChanging("DetailOrderBy");
					mDetailOrderBy = value;
					RaiseNotifyPropertyChanged("DetailOrderBy");
				}
			}
		}

		/// <summary>
		/// Setting this alone does not trigger the drill-down checks, because it is not one of the
		/// five fields tested in OnIsValid's opening condition.
		/// </summary>
		[DataMember]
		public string DetailParameter
		{
			get { return mDetailParameter; }
			set
			{
				if (mDetailParameter != value)
				{
					RaiseNotifyPropertyChanging("DetailParameter");
					mDetailParameter = value;
					RaiseNotifyPropertyChanged("DetailParameter");
				}
			}
		}

		/// <summary>
		/// Type of the value passed through DetailParameter. It is never validated and keeps its
		/// default value unless it is set.
		/// </summary>
		[DataMember]
		public DataType DetailParameterType
		{
			get { return mDetailParameterType; }
			set
			{
				if (mDetailParameterType != value)
				{
					RaiseNotifyPropertyChanging("DetailParameterType");
					mDetailParameterType = value;
					RaiseNotifyPropertyChanged("DetailParameterType");
				}
			}
		}

		/// <summary>
		/// Compared by reference. It stays null until it is assigned, so callers must check for
		/// null before iterating it.
		/// </summary>
		[DataMember]
		public ObservableList<DisposableDB> DBSources
		{
			get
			{
				return mDBSources;
			}
			set
			{
				if (!ReferenceEquals(mDBSources, value))
				{
					RaiseNotifyPropertyChanging("DBSources");
					mDBSources = value;
					RaiseNotifyPropertyChanged("DBSources");
				}
			}
		}

		[DataMember]
		public string Groups
		{
			get { return mGroups; }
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
		/// False on a new instance, because no constructor sets it.
		/// </summary>
		[DataMember]
		public bool Enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled != value)
				{
					RaiseNotifyPropertyChanging("Enabled");
					mEnabled = value;
					RaiseNotifyPropertyChanged("Enabled");
				}
			}
		}

		[DataMember]
		public string File
		{
			get { return mFile; }
			set
			{
				if (mFile != value)
				{
					RaiseNotifyPropertyChanging("File");
					mFile = value;
					RaiseNotifyPropertyChanged("File");
				}
			}
		}

		/// <summary>
		/// Compared by reference like DBSources, so only a different TextItem instance raises
		/// notifications.
		/// </summary>
		[DataMember]
		public TextItem SqlInfo
		{
			get
			{
				return mSqlInfo;
			}
			set
			{
				if (!ReferenceEquals(mSqlInfo, value))
				{
					RaiseNotifyPropertyChanging("SqlInfo");
					mSqlInfo = value;
					RaiseNotifyPropertyChanged("SqlInfo");
				}
			}
		}

		/// <summary>
		/// Checks only the drill-down group and adds nothing when all five trigger fields are
		/// empty. For example, with only DetailSql set, it adds five errors: DetailParameter,
		/// LinkItemName, LinkField, DetailTableName and DetailPkName.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if (!string.IsNullOrEmpty(LinkItemName) || !string.IsNullOrEmpty(LinkField) || !string.IsNullOrEmpty(DetailSql) || !string.IsNullOrEmpty(DetailTableName) || !string.IsNullOrEmpty(DetailPkName))
			{
				if (string.IsNullOrEmpty(mDetailParameter))
				{
					// This message carries no property key, unlike the five below. It reads the
					// field directly, which gives the same value as the property.
					messageList.Add(new MessageItem("Definire il parametro per collegare il dettaglio all'elenco dati del grafico", -1, MessageType.Error));
				}
				if (string.IsNullOrEmpty(LinkItemName))
				{
					messageList.Add(new MessageItem("Definire l'item collegato da visualizzare dal dettaglio", -1, "LinkItemName", MessageType.Error));
				}
				if (string.IsNullOrEmpty(LinkField))
				{
					messageList.Add(new MessageItem("Definire la chiave per collegare l'item", -1, "LinkField", MessageType.Error));
				}
				if (string.IsNullOrEmpty(DetailSql))
				{
					messageList.Add(new MessageItem("Definire la query di estrazione del dettaglio", -1, "DetailSql", MessageType.Error));
				}
				if (string.IsNullOrEmpty(DetailTableName))
				{
					messageList.Add(new MessageItem("Definire il nome della tabella su cui è espressa la query di dettaglio", -1, "DetailTableName", MessageType.Error));
				}
				if (string.IsNullOrEmpty(DetailPkName))
				{
					messageList.Add(new MessageItem("Definire la chiave primaria su cui è espressa la query di dettaglio", -1, "DetailPkName", MessageType.Error));
				}
			}
		}
	}
}
