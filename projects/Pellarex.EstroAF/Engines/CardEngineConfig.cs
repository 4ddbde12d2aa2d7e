/*
 * Holds the setup of a card engine, a master table plus slave tables keyed by SlaveName, and turns
 * it into SQL text. Master queries filter on TableName.PrimaryKeyName and slave queries on
 * TableName.ForeignKey. String keys are quoted with their single quotes doubled, while other key
 * types are written through ToString. The parameterless GetSqlRead variants add 0=1 so the query
 * returns columns but no rows. When SqlRead is set, its text is reused and extended with WHERE or
 * AND. FieldColumns supplies the key's column type.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Pellarex.EstroAF.Engines
{
	public class CardEngineConfig
	{
		/// <summary>
		/// Every collection and nested config is created here, so Add and the key-type properties
		/// work without null checks unless a setter later assigns null.
		/// </summary>
		public CardEngineConfig()
		{
			Extension = new CardEngineExtension();
			SlavesConfig = new Dictionary<string, CardEngineSlaveConfig>();
			FieldColumns = new Dictionary<string, FieldColumnInfo>();
            MirrorTableEngineConfig = new MirrorTableEngineConfig();
		}

		public string ItemName { get; set; }
		public string TableName { get; set; }
		public string PrimaryKeyName { get; set; }
		public string SqlRead { get; set; }
		public bool TimelineEnabled { get; set; }
		public bool IsCounter { get; set; }
		public string SPAllowAction { get; set; }
		public Dictionary<string, CardEngineSlaveConfig> SlavesConfig { get; set; }
		public Dictionary<string, FieldColumnInfo> FieldColumns { get; set; }
		public CardEngineExtension Extension { get; set; }


		/// <summary>
		/// Restituisce true se la primary key della tabella è numerica, false se è alfanumerica
		/// </summary>
		public bool IsPrimaryKeyNumeric
		{
			// Looks the key up by lowercased name, so FieldColumns must hold an entry that matches
			// PrimaryKeyName ignoring case, or First throws InvalidOperationException. Every
			// ColumnType other than string counts as numeric.
			get { return FieldColumns.First(a => a.Key.ToLower() == this.PrimaryKeyName.ToLower()).Value.ColumnType != typeof(string); }
		}


        /// <summary>
        /// Uses the same case-insensitive lookup as IsPrimaryKeyNumeric but is true only for a
        /// short (Int16) column, so an int key gives false here.
        /// </summary>
        public bool IsPrimaryKeySmallInt
		{
			get { return FieldColumns.First(a => a.Key.ToLower() == this.PrimaryKeyName.ToLower()).Value.ColumnType == typeof(short); }
		}

		/// <summary>
		/// Keys the slave by its SlaveName; a repeated name makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		public void Add(CardEngineSlaveConfig newItem)
		{
			SlavesConfig.Add(newItem.SlaveName, newItem);
		}


		/// <summary>
		/// Builds a query that returns no rows. For example, SqlRead "SELECT * FROM Orders where
		/// Open=1" yields "SELECT * FROM Orders where Open=1 AND  0=1 ".
		/// </summary>
		public string GetSqlRead()
		{
			if (string.IsNullOrEmpty(SqlRead))
			{
				return string.Format("SELECT TOP 0 * FROM {0} WHERE 0=1", TableName);
			}

			string whereKey = " WHERE ";
			// The case-insensitive match scans all of SqlRead, so a WHERE anywhere, even inside a
			// subquery, switches the joining word to AND.
			if (System.Text.RegularExpressions.Regex.Match(SqlRead, "WHERE ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
				whereKey = " AND ";

			return SqlRead + whereKey + " 0=1 ";
		}

		/// <summary>
		/// pkValue must not be null, since GetType is called on it. For TableName Orders and
		/// PrimaryKeyName Id, 42 gives "Orders.Id = 42" and "O'Neil" gives "Orders.Id = 'O''Neil'";
		/// without SqlRead the result is "SELECT * FROM Orders WHERE Orders.Id = 42".
		/// </summary>
		public string GetSqlRead(object pkValue)
		{
			System.Text.StringBuilder Where = new System.Text.StringBuilder();

			Where.Append(TableName);
			Where.Append('.');
			Where.Append(PrimaryKeyName);

			if (pkValue.GetType().Name == "String")
			{
				Where.Append(" = '");
				Where.Append(pkValue.ToString().Replace("'", "''"));
				Where.Append("'");
			}
			else
			{
				Where.Append(" = ");
				Where.Append(pkValue.ToString());
			}

			if (string.IsNullOrEmpty(SqlRead))
			{
				return string.Format("SELECT * FROM {0} WHERE {1}", TableName, Where.ToString());
			}

			string whereKey = " WHERE ";
			if (System.Text.RegularExpressions.Regex.Match(SqlRead, "WHERE ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
				whereKey = " AND ";

			return SqlRead + whereKey + Where.ToString();
		}

		/// <summary>
		/// Ignores SqlRead and selects every column of TableName for the one row whose key equals
		/// pkValue, quoting the key as GetSqlRead does.
		/// </summary>
		public string GetSqlUpdate(object pkValue)
		{
			System.Text.StringBuilder Where = new System.Text.StringBuilder();

			Where.Append(TableName);
			Where.Append('.');
			Where.Append(PrimaryKeyName);

			if (pkValue.GetType().Name == "String")
			{
				Where.Append(" = '");
				Where.Append(pkValue.ToString().Replace("'", "''"));
				Where.Append("'");
			}
			else
			{
				Where.Append(" = ");
				Where.Append(pkValue.ToString());
			}

			return "SELECT * FROM " + TableName + " WHERE " + (Where == null ? null : Where.ToString());
		}

		/// <summary>
		/// For key 42 this produces "DELETE FROM Orders WHERE Orders.Id = 42"; a null pkValue
		/// throws on GetType.
		/// </summary>
		public string GetSqlDelete(object pkValue)
		{
			System.Text.StringBuilder Where = new System.Text.StringBuilder();

			Where.Append("DELETE FROM ");
			Where.Append(TableName);
			Where.Append(" WHERE ");

			Where.Append(TableName);
			Where.Append('.');
			Where.Append(PrimaryKeyName);

			if (pkValue.GetType().Name == "String")
			{
				Where.Append(" = '");
				Where.Append(pkValue.ToString().Replace("'", "''"));
				Where.Append("'");
			}
			else
			{
				Where.Append(" = ");
				Where.Append(pkValue.ToString());
			}

			return Where.ToString();
		}

		public void Add(string name, FieldColumnInfo newColumn)
		{
			FieldColumns.Add(name, newColumn);
		}

        public MirrorTableEngineConfig MirrorTableEngineConfig { get; set; }
    }

	/// <summary>
	/// Describes one slave table joined to the master through ForeignKey, with RowKey used for MAX
	/// lookups and RowNumber, when set, used for ordering.
	/// </summary>
	public class CardEngineSlaveConfig
	{
		public string SlaveName { get; set; }
		public string TableName { get; set; }
		public string ForeignKey { get; set; }
		public string RowKey { get; set; }
		public string RowNumber { get; set; }
		public string SqlRead { get; set; }
		public bool OneToMany { get; set; }
		public bool IsAuto { get; set; }

		public CardEngineSlaveExtension Extension { get; set; }

		public CardEngineSlaveConfig()
		{
			Extension = new CardEngineSlaveExtension();
		}

		public string GetSqlRead()
		{
			if (string.IsNullOrEmpty(SqlRead))
			{
				return string.Format("SELECT TOP 0 * FROM {0} WHERE 0=1", TableName);
			}

			string whereKey = " WHERE ";
			if (System.Text.RegularExpressions.Regex.Match(SqlRead, "WHERE ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
				whereKey = " AND ";

			return SqlRead + whereKey + " 0=1 ";
		}

		/// <summary>
		/// With TableName OrderRows, ForeignKey OrderId, RowNumber RowNo, key 7 and no SqlRead, the
		/// result is "SELECT * FROM OrderRows WHERE OrderRows.OrderId = 7 ORDER BY
		/// OrderRows.RowNo". The ORDER BY always goes last.
		/// </summary>
		public string GetSqlRead(object pkValue)
		{
			// se c'è la chiave di riga applica l'Order By
			string order = string.Empty;
			if (!string.IsNullOrEmpty(RowNumber))
			{
				order = string.Format(" ORDER BY {0}.{1}", TableName, RowNumber);
			}

			System.Text.StringBuilder Where = new System.Text.StringBuilder();

			Where.Append(TableName);
			Where.Append(".");
			Where.Append(ForeignKey);

			if (pkValue.GetType().Name == "String")
			{
				Where.Append(" = '");
				Where.Append(pkValue.ToString().Replace("'", "''"));
				Where.Append("'");
			}
			else
			{
				Where.Append(" = ");
				Where.Append(pkValue.ToString());
			}

			if (string.IsNullOrEmpty(SqlRead))
			{
				return string.Format("SELECT * FROM {0} WHERE {1}{2}", TableName, Where.ToString(), order);
			}

			string whereKey = " WHERE ";
			if (System.Text.RegularExpressions.Regex.Match(SqlRead, "WHERE ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
				whereKey = " AND ";

			return SqlRead + whereKey + Where.ToString() + order;
		}

		public string GetSqlUpdate()
		{
			return string.Format("SELECT TOP 0 * FROM {0} WHERE 0=1", TableName);
		}

		/// <summary>
		/// Without SqlRead this returns, for example, "SELECT MAX(RowId) FROM OrderRows WHERE
		/// OrderRows.OrderId = 7".
		/// </summary>
		public string GetMaxRowKey(object pkValue)
		{
			System.Text.StringBuilder Where = new System.Text.StringBuilder();

			Where.Append(TableName);
			Where.Append(".");
			Where.Append(ForeignKey);

			if (pkValue.GetType().Name == "String")
			{
				Where.Append(" = '");
				Where.Append(pkValue.ToString().Replace("'", "''"));
				Where.Append("'");
			}
			else
			{
				Where.Append(" = ");
				Where.Append(pkValue.ToString());
			}

			if (string.IsNullOrEmpty(SqlRead))
			{
				return string.Format("SELECT MAX({0}) FROM {1} WHERE {2}", RowKey, TableName, Where.ToString());
			}

			string whereKey = " WHERE ";
			if (System.Text.RegularExpressions.Regex.Match(SqlRead, "WHERE ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
				whereKey = " AND ";

			string sqlQuery = SqlRead + whereKey + Where.ToString();

			// Keeps the FROM part and replaces the select list with MAX(TableName.RowKey), so
			// "SELECT * FROM OrderRows" becomes "SELECT MAX(OrderRows.RowId) FROM OrderRows WHERE
			// OrderRows.OrderId = 7". The cut happens at the first "from" in any case, even inside
			// a column name, and text with no "from" makes Substring throw.
			return string.Format("SELECT MAX({0}.{1}) {2}",TableName, RowKey, sqlQuery.Substring(sqlQuery.ToLower().IndexOf("from")));
		}
	}

	public class CardEngineExtension
	{
		public CardEngineExtension()
		{
			Definitions = new List<FieldColumnInfo>();
		}

		public List<FieldColumnInfo> Definitions { get; set; }
	}

	public class CardEngineSlaveExtension
	{
		public CardEngineSlaveExtension()
		{
			Definitions = new List<FieldColumnInfo>();
		}

		public List<FieldColumnInfo> Definitions { get; set; }
	}


    /// <summary>
    /// DBSourceSlave starts empty; each entry names a slave source, its profile code and its
    /// tables.
    /// </summary>
    public class MirrorTableEngineConfig
    {
        /// <summary>
        /// Se true il sistema ha sincronizzazione attiva
        /// </summary>
        public bool ConfigEnabled { get; set; }
        /// <summary>
        /// Codice profilo della istanza
        /// </summary>
        public string CodSyncProfile { get; set; }
        /// <summary>
        /// Db Master
        /// </summary>
        public string DBSourceMaster { get; set; }
        /// <summary>
        /// Se true il db come mirror è slave
        /// </summary>
        public bool IsSlave { get; set; }
        /// <summary>
        /// Db sources delle istanze slave
        /// </summary>
        public List<MirrorTableDbSourceSlaveEngineConfig> DBSourceSlave { get; set; } = new List<MirrorTableDbSourceSlaveEngineConfig>();
        
    }

    public class MirrorTableDbSourceSlaveEngineConfig
    {
        /// <summary>
        /// Db source dello slave
        /// </summary>
        public string DBSourceSlave { get; set; }
        
        /// <summary>
        /// Codice profilo dello slave
        /// </summary>
        public string CodSyncProfile { get; set; }

        /// <summary>
        /// Tabelle da sincronizzare sullo slave
        /// </summary>
        public List<MirrorTableSlaveEngineConfig> SyncSlaveTables { get; set; } = new List<MirrorTableSlaveEngineConfig>();


    }

    public class MirrorTableSlaveEngineConfig
    {
        [Column(Name = "SlaveTableName")]
        public string SlaveTableName { get; set; }
     
    }
}
