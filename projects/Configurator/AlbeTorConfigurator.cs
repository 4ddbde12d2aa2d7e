/*
 * Extension methods that let any EDIAbstractFactoryBase fetch configurator data by name. Each
 * method packs its arguments into a DataParameters collection of named string parameters. It then
 * hands that collection, with an entity key such as "TableColumns" or "ConnectionTest", to the
 * factory's GetEntityDataInfo or GetEntityDataInfoArray. The methods keep no state and do not
 * depend on one another, so they can be called in any order; the factory decides what each key
 * looks up. Parameter names and keys are passed exactly as written, so their spelling and case
 * must stay in step with whatever reads them.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;

namespace Configurator
{
    public static class AlbeTorConfigurator
    {
        /// <summary>
        /// Returns a new List built from the array the factory gives for key TableColumns, filtered
        /// by the TableName parameter; a null array from the factory would make the List
        /// constructor throw ArgumentNullException.
        /// </summary>
        public static List<TableColumn> GetTableColumns(this EDIAbstractFactoryBase instance, string tableName)
        {
            var parameters = new DataParameters();

            parameters.Add(new DataParameter("TableName", DataType.String, tableName));

            return new List<TableColumn>(instance.GetEntityDataInfoArray<TableColumn>("TableColumns", parameters));
        }
        /// <summary>
        /// Looks up a single EntityPropertiesEDI under key EntityProperties, sending the item name
        /// as the parameter Item.
        /// </summary>
        public static EntityPropertiesEDI GetOverrideActions(this EDIAbstractFactoryBase instance, String itemName)
        {
            var parameters = new DataParameters();

            parameters.Add(new DataParameter("Item", DataType.String, itemName));

            return instance.GetEntityDataInfo<EntityPropertiesEDI>("EntityProperties", parameters);
        }
        public static ReportFileEDI GetReportFiles(this EDIAbstractFactoryBase instance, string fileName)
        {
            var parameters = new DataParameters();

            parameters.Add(new DataParameter("FileName", DataType.String, fileName));

            return instance.GetEntityDataInfo<ReportFileEDI>("ReportFile", parameters);
        }
        /// <summary>
        /// Unlike GetReportFiles, which asks for one ReportFileEDI by FileName, this returns the
        /// whole array the factory gives for key ReportFilesByItemName.
        /// </summary>
        public static ReportFileEDI[] GetReportFilesByItemName(this EDIAbstractFactoryBase instance, string itemName)
		{
			var parameters = new DataParameters();

			parameters.Add(new DataParameter("ItemName", DataType.String, itemName));

			return instance.GetEntityDataInfoArray<ReportFileEDI>("ReportFilesByItemName", parameters);
		}
		/// <summary>
		/// Both GetTestConnectionResult overloads use key ConnectionTest; this one sends four
		/// separate parameters, the other a single ConnectionString, and the password goes on
		/// exactly as received.
		/// </summary>
		public static ConnectionTest GetTestConnectionResult(this EDIAbstractFactoryBase instance, String database, String server, String user, String cryptedPassword)
		{
			var parameters = new DataParameters();

			parameters.Add(new DataParameter("Database", DataType.String, database));
			parameters.Add(new DataParameter("Server", DataType.String, server));
			parameters.Add(new DataParameter("User", DataType.String, user));
			parameters.Add(new DataParameter("Password", DataType.String, cryptedPassword));

			return instance.GetEntityDataInfo<ConnectionTest>("ConnectionTest", parameters);
		}

		public static ConnectionTest GetTestConnectionResult(this EDIAbstractFactoryBase instance, String connectionString)
		{
			var parameters = new DataParameters();

			parameters.Add(new DataParameter("ConnectionString", DataType.String, connectionString));

			return instance.GetEntityDataInfo<ConnectionTest>("ConnectionTest", parameters);
		}

		/// <summary>
		/// Passes the TestMailParamEntity itself as the parameter object instead of building a
		/// DataParameters collection.
		/// </summary>
		public static EmailTest GetTestEmailResult(this EDIAbstractFactoryBase instance, TestMailParamEntity testParameters)
		{
			return instance.GetEntityDataInfo<EmailTest>("EmailTest", testParameters);
		}

        public static CustomColumns GetCustomColumnsResult(this EDIAbstractFactoryBase instance, String dbSources, String table)
        {
            var parameters = new DataParameters();

            parameters.Add(new DataParameter("DBSources", DataType.String, dbSources));
            parameters.Add(new DataParameter("Table", DataType.String, table));

            return instance.GetEntityDataInfo<CustomColumns>("CustomColumns", parameters);
        }

        public static DBVersion GetDBVersion(this EDIAbstractFactoryBase instance, String dbSource)
		{
			var parameters = new DataParameters();

			parameters.Add(new DataParameter("DbSource", DataType.String, dbSource));

			return instance.GetEntityDataInfo<DBVersion>("DBVersion", parameters);
		}

        public static CardMasterSlaves GetCardMasterSlaves(this EDIAbstractFactoryBase instance, string item)
        {
            var parameters = new DataParameters();

            // The parameter name is lower-case item here, while GetOverrideActions sends Item.
            parameters.Add(new DataParameter("item", DataType.String, item));

            return instance.GetEntityDataInfo<CardMasterSlaves>("CardMasterSlaves", parameters);
        }
    }
}
