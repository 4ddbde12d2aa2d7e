/*
 * Generates parameterized UPDATE, INSERT and DELETE text for one table from its DataTable schema
 * and a PropertyMapper, then prepares DbCommands whose parameters are filled from an entity.
 * Parameters are named @p1, @p2, and so on, in a fixed order: update-enabled mapped columns, then
 * extension columns, then primary key columns. The SQL builders and BuildDBParameters must walk
 * that same order so each name lines up with its SourceColumn. The constructor rewrites
 * UpdateEnabled on the passed mapper's items, so the mapper itself is changed. A caller
 * initialises a command once through an Init method, then calls SetParametersValue for each entity
 * before executing it.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;
using Pellarex.EstroAF.Core;

#endregion

namespace Pellarex.EstroAF.Data
{
	/// <summary>
	/// Builder della classe Data che incapsula tutta la logica per la creazione delle istruzioni 
	/// di update,insert e delete su database
	/// </summary>
	internal class SQLCommandBuilder
	{
		#region Fields

		private DataTable mDtSchema;
		private PropertyInfo[] mPropertyArray;
		private PropertyMapper mPropertyMapper;
		private DataColumnCollection mColumnCollection;
		private IList<FieldColumnInfo> mExtensionColumns;
		private Type mEntityType;
		private DataDBType mDataDBType;

		/// <summary>
		/// Cached statement texts, null until the matching property is first read.
		/// </summary>
		private string mSqlUpdate;
		private string mSqlInsert;
		private string mSqlDelete;

		#endregion

		#region Constructors

		/// <summary>
		/// Costruttore
		/// </summary>
		public SQLCommandBuilder(Type entityType, DataTable dtSchema,
			PropertyMapper propertyMapper, DataDBType dataDBType)
		{
			InitCommandBuilder(entityType, dtSchema, propertyMapper);
			mDataDBType = dataDBType;
		}

		public SQLCommandBuilder(Type entityType, DataTable dtSchema,
			PropertyMapper propertyMapper, IList<FieldColumnInfo> extensionColumns, DataDBType dataDBType)
		{
			InitCommandBuilder(entityType, dtSchema, propertyMapper);
			mDataDBType = dataDBType;
			mExtensionColumns = extensionColumns;
		}

		private void InitCommandBuilder(Type entityType, DataTable dtSchema, PropertyMapper propertyMapper)
		{
			mDtSchema = dtSchema;

			mPropertyMapper = propertyMapper;

			// The PropertyMapItem.Index values read in SetParametersValue index into this array.
			mPropertyArray = entityType.GetProperties();

			mEntityType = entityType;

			mColumnCollection = dtSchema.Columns;

			// Autoincrement columns are kept out of the SET and INSERT lists by turning
			// UpdateEnabled off. Every other mapped column is switched on, overriding any earlier
			// value on the mapper.
			foreach (DataColumn column in dtSchema.Columns)
			{
				if (propertyMapper.Contains(column.ColumnName))
				{
					if (column.AutoIncrement)
						propertyMapper[column.ColumnName].UpdateEnabled = false;
					else
						propertyMapper[column.ColumnName].UpdateEnabled = true;
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// SQL di update da eseguire
		/// </summary>
		public string SqlUpdate
		{
			// An empty cached text also triggers a rebuild, so the SQL is computed on first read
			// and reused afterwards.
			get
			{
				if (string.IsNullOrEmpty(mSqlUpdate))
					BuildSqlUpdate();

				return mSqlUpdate;
			}
		}

		/// <summary>
		/// SQL di insert da eseguire
		/// </summary>
		public string SqlInsert
		{
			get
			{
				if (string.IsNullOrEmpty(mSqlInsert))
					BuildSqlInsert();

				return mSqlInsert;
			}
		}

		/// <summary>
		/// SQL di delete da eseguire
		/// </summary>
		public string SqlDelete
		{
			get
			{
				if (string.IsNullOrEmpty(mSqlDelete))
					BuildSqlDelete();

				return mSqlDelete;
			}
		}

		#endregion

		#region Init method

		/// <summary>
		/// Inizializzazione del comando di update
		/// </summary>
		/// <param name="updateCommand"></param>
		public void InitUpdateCommand(DbCommand updateCommand)
		{
			updateCommand.CommandType = CommandType.Text;
			updateCommand.CommandText = SqlUpdate;
			BuildDBParameters(updateCommand, false);
		}

		/// <summary>
		/// Inizializzazione del comando di insert
		/// </summary>
		/// <param name="insertCommand"></param>
		public void InitInsertCommand(DbCommand insertCommand)
		{
			insertCommand.CommandType = CommandType.Text;
			insertCommand.CommandText = SqlInsert;
			BuildDBParameters(insertCommand, false);
		}

		/// <summary>
		/// Inizializzazione del comando di delete
		/// </summary>
		/// <param name="deleteCommand"></param>
		public void InitDeleteCommand(DbCommand deleteCommand)
		{
			deleteCommand.CommandType = CommandType.Text;
			deleteCommand.CommandText = SqlDelete;
			// Passing true limits the parameters to the primary key, matching BuildSqlDelete,
			// which numbers its WHERE clause from @p1.
			BuildDBParameters(deleteCommand, true);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Creazione della stringa SQL di update da eseguire
		/// </summary>
		private void BuildSqlUpdate()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("UPDATE ");
			sb.Append(GetTableName());
			sb.Append(" SET ");
			// Example: mapped columns Name and Price plus autoincrement key Id give "UPDATE
			// Products SET [Name] = @p1, [Price] = @p2 WHERE [Id] = @p3".
			int paramIndex = 1;
			foreach (PropertyMapItem propertyItem in mPropertyMapper.Filter(mColumnCollection))
			{
				if (propertyItem.UpdateEnabled)
				{
					// The counter doubles as a first-item flag, so a comma precedes every entry
					// after @p1, extension columns included.
					if (paramIndex > 1)
						sb.Append(", ");

					sb.Append('[');
					sb.Append(propertyItem.Name);
					sb.Append(']');
					sb.Append(" = ");
					sb.Append("@p");
					sb.Append(paramIndex);
					paramIndex++;
				}
			}

			if (mExtensionColumns != null)
				foreach (var fieldColumnInfo in mExtensionColumns)
				{
					if (paramIndex > 1)
						sb.Append(", ");

					sb.Append('[');
					sb.Append(fieldColumnInfo.Name);
					sb.Append(']');
					sb.Append(" = ");
					sb.Append("@p");
					sb.Append(paramIndex);
					paramIndex++;
				}

			sb.Append(" WHERE ");
			// A key column that isn't autoincrement also appears in SET, so it gets two parameters
			// bound to the same source column.
			DataColumn[] colAr = mDtSchema.PrimaryKey;
			if (colAr.Length == 0)
				throw new Exception("Manca la chiave primaria per la tabella " + mDtSchema.TableName);
			for (int i = 0; i < colAr.Length; i++)
			{
				if (i > 0)
					sb.Append(" AND ");

				sb.Append('[');
				sb.Append(colAr[i].ColumnName);
				sb.Append(']');
				sb.Append(" = ");
				sb.Append("@p");
				sb.Append(paramIndex);
				paramIndex++;
			}

			mSqlUpdate = sb.ToString();
		}

		private string GetTableName()
		{
			string tableName = mDtSchema.TableName;
			// Names of length 38 starting with "_0", or of length 42 that also end with "_log",
			// are qualified as [tempdb].[dbo].[name]. Any other name is returned as is, without
			// brackets.
			if ((tableName.Length == 38) && (tableName.StartsWith("_0")))
				tableName = $"[tempdb].[dbo].[{tableName}]";
			if ((tableName.Length == 42) && (tableName.StartsWith("_0")) && tableName.EndsWith("_log"))
				tableName = $"[tempdb].[dbo].[{tableName}]";
			return tableName;
		}

		/// <summary>
		/// Creazione della stringa SQL di insert da eseguire
		/// </summary>
		private void BuildSqlInsert()
		{
			StringBuilder sb = new StringBuilder();
			StringBuilder sbFields = new StringBuilder();
			StringBuilder sbValues = new StringBuilder();

			// Fields and placeholders are built in parallel, so column [X] and its @pN keep the
			// same position. Key columns get no extra parameters in an INSERT.
			int paramIndex = 1;
			foreach (PropertyMapItem propertyItem in mPropertyMapper.Filter(mColumnCollection))
			{
				if (propertyItem.UpdateEnabled)
				{
					if (paramIndex > 1)
					{
						sbFields.Append(", ");
						sbValues.Append(", ");
					}

					sbFields.Append('[');
					sbFields.Append(propertyItem.Name);
					sbFields.Append(']');

					sbValues.Append("@p");
					sbValues.Append(paramIndex);
					paramIndex++;
				}
			}

			if (mExtensionColumns != null)
				foreach (var fieldColumnInfo in mExtensionColumns)
				{
					if (paramIndex > 1)
					{
						sbFields.Append(", ");
						sbValues.Append(", ");
					}

					sbFields.Append('[');
					sbFields.Append(fieldColumnInfo.Name);
					sbFields.Append(']');

					sbValues.Append("@p");
					sbValues.Append(paramIndex);
					paramIndex++;
				}

			sb.Append("INSERT INTO ");
			sb.Append(GetTableName());
			sb.Append(" (");
			sb.Append(sbFields);
			sb.Append(") VALUES (");
			sb.Append(sbValues);
			sb.Append(")");

			mSqlInsert = sb.ToString();
		}

		/// <summary>
		/// Creazione della stringa SQL di delete da eseguire
		/// </summary>
		private void BuildSqlDelete()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("DELETE FROM ");
			sb.Append(GetTableName());
			sb.Append(" WHERE ");

			int paramIndex = 1;
			// Numbering starts at @p1 because no SET list comes before the key.
			DataColumn[] columnArray = mDtSchema.PrimaryKey;
			for (int i = 0; i < columnArray.Length; i++)
			{
				if (i > 0)
					sb.Append(" AND ");

				sb.Append('[');
				sb.Append(columnArray[i].ColumnName);
				sb.Append(']');

				sb.Append(" = ");
				sb.Append("@p");
				sb.Append(paramIndex);
				paramIndex++;
			}

			mSqlDelete = sb.ToString();
		}

		/// <summary>
		/// Creates one input parameter per placeholder, in the same order as the SQL builders.
		/// SourceColumn is set so that SetParametersValue can find each value, and onlyPrimaryKey
		/// skips the mapped and extension columns.
		/// </summary>
		private void BuildDBParameters(DbCommand cmd, bool onlyPrimaryKey)
		{
			int paramIndex = 1;

			if (!onlyPrimaryKey)
			{
				foreach (PropertyMapItem propertyItem in mPropertyMapper.Filter(mColumnCollection))
				{
					try
					{
						if (propertyItem.UpdateEnabled)
						{
							DbParameter param = cmd.CreateParameter();
							param.ParameterName = "@p" + paramIndex;
							param.DbType = GetDbType(mColumnCollection[propertyItem.Name].DataType);
							param.Direction = ParameterDirection.Input;
							param.SourceColumn = propertyItem.Name;
							cmd.Parameters.Add(param);
							paramIndex++;
						}
					}
					catch (Exception exc)
					{
						// The failing column name is attached to the exception, and "throw;"
						// rethrows the original with its stack intact.
						exc.AddInfo("column", propertyItem?.Name);
						throw;
					}
				}

				if (mExtensionColumns != null)
					foreach (var fieldColumnInfo in mExtensionColumns)
					{
						try
						{
							DbParameter param = cmd.CreateParameter();
							param.ParameterName = "@p" + paramIndex;
							// The DataColumnCollection indexer returns null for an unknown name,
							// so an extension column that is missing from the schema fails here
							// and is reported by the catch.
							param.DbType = GetDbType(mColumnCollection[fieldColumnInfo.Name].DataType);
							param.Direction = ParameterDirection.Input;
							param.SourceColumn = fieldColumnInfo.Name;
							cmd.Parameters.Add(param);
							paramIndex++;
						}
						catch (Exception exc)
						{
							exc.AddInfo("extension column", fieldColumnInfo?.Name);
							throw;
						}
					}
			}

			// Key parameters are appended in both modes, continuing the numbering after the SET or
			// INSERT parameters.
			DataColumn[] columnArray = mDtSchema.PrimaryKey;
			for (int i = 0; i < columnArray.Length; i++)
			{
				try
				{
					DbParameter param = cmd.CreateParameter();
					param.ParameterName = "@p" + paramIndex;
					param.DbType = GetDbType(mColumnCollection[columnArray[i].ColumnName].DataType);
					param.Direction = ParameterDirection.Input;
					param.SourceColumn = columnArray[i].ColumnName;
					cmd.Parameters.Add(param);
					paramIndex++;
				}
				catch (Exception exc)
				{
					exc.AddInfo("pk ", columnArray[i]?.ColumnName);
					exc.AddInfo("pk i", i);
					throw;
				}
			}
		}


		/// <summary>
		/// Imposta i parametri del comando come argomenti di una entità
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="entity"></param>
		public void SetParametersValue(DbCommand cmd, object entity)
		{
			// Values are matched to parameters by SourceColumn, not by position.
			for (short i = 0; i < cmd.Parameters.Count; i++)
				if (mPropertyMapper.Contains(cmd.Parameters[i].SourceColumn))
				{
					// GetValue reads from the GetProperties array of the type given to the
					// constructor, so entity must be of that type.
					short propertyIndex = mPropertyMapper[cmd.Parameters[i].SourceColumn].Index;
					// For MS Access, decimal parameters are switched to Currency. The change stays
					// on the command, so later calls take the else branch with Currency already
					// set.
					if (mDataDBType == DataDBType.MSAccess && cmd.Parameters[i].DbType == DbType.Decimal)
					{
						cmd.Parameters[i].Value = mPropertyArray[propertyIndex].GetValue(entity, null);
						cmd.Parameters[i].DbType = DbType.Currency;
					}
					else
					{
						cmd.Parameters[i].Value = mPropertyArray[propertyIndex].GetValue(entity, null);
					}

					if (cmd.Parameters[i].Value == null)
						cmd.Parameters[i].Value = DBNull.Value;
					else if ((cmd.Parameters[i].DbType == DbType.DateTime) &&
							 DBHelper.IsNullDate((DateTime) cmd.Parameters[i].Value))
						cmd.Parameters[i].Value = DBNull.Value;
				}
				else if (mExtensionColumns != null)
				{
					// Names are compared case-insensitively. When an extension list exists, a
					// parameter that matches neither a mapped property nor an extension keeps its
					// previous value, because the last branch runs only when no list was given.
					if (mExtensionColumns.FirstOrDefault(a => a.Name.ToLower() == cmd.Parameters[i].SourceColumn.ToLower()) != null)
					{
						// Whenever extension columns are configured, this cast requires entity to
						// be an AbstractBindableEntity, and values are read from its Extensions by
						// column name.
						var ent = (AbstractBindableEntity) entity;
						if ((object) ent.Extensions[cmd.Parameters[i].SourceColumn] == null)
							cmd.Parameters[i].Value = DBNull.Value;
						else if ((cmd.Parameters[i].DbType == DbType.DateTime) &&
							DBHelper.IsNullDate((DateTime) (object) ent.Extensions[cmd.Parameters[i].SourceColumn]))
							cmd.Parameters[i].Value = DBNull.Value;
						else
							cmd.Parameters[i].Value = ent.Extensions[cmd.Parameters[i].SourceColumn];
					}
				}
				else
				{
					//il parametro fa parte della chiave primaria
					Type tipoField = mColumnCollection[cmd.Parameters[i].SourceColumn].DataType;
					// Without an entity property to read, dates and binary data are sent as
					// DBNull, and other types get DBHelper's default for the schema column type.
					if ((cmd.Parameters[i].DbType == DbType.DateTime) || (cmd.Parameters[i].DbType == DbType.Binary))
					{
						cmd.Parameters[i].Value = DBNull.Value;
					}
					else
					{
						cmd.Parameters[i].Value = DBHelper.GetDefaultValue(tipoField);
					}
				}
		}

		/// <summary>
		/// Supports seven DataType categories; any other throws NotImplementedException, which
		/// BuildDBParameters tags with the column name.
		/// </summary>
		private DbType GetDbType(Type columnType)
		{
			switch (DBHelper.GetDbColumnType(columnType))
			{
				case DataType.String:
					return DbType.String;
				case DataType.Date:
					return DbType.DateTime;
				case DataType.Boolean:
					return DbType.Boolean;
				case DataType.Int:
					return DbType.Int32;
				case DataType.Double:
					return DbType.Double;
				case DataType.Decimal:
					return DbType.Decimal;
				case DataType.Binary:
					return DbType.Binary;

				default:
					throw new NotImplementedException();
			}
		}

		#endregion
	}
}
