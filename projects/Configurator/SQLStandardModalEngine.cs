/*
 * Fills a modal with SQL Server objects of one kind from a chosen DB source, listing each object's
 * name and definition. Read takes the DB source name and an SQLStandardType from the parameters,
 * then maps the type to a sys.objects type code. The matching objects are read sorted by name.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Configurator
{
    public class SQLStandardModalEngine : ModalEngineBase
    {
        #region Singleton

        SQLStandardModalEngine(string itemName) : base(itemName) { }

        #endregion Singleton

        #region Properties

        SQLStandardModalEntity Entity
        {
            get
            {
                return mEntity as SQLStandardModalEntity;
            }
        }

        #endregion Properties

        #region Read

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            SQLStandardModalEntity entity = new SQLStandardModalEntity();

            // DBSource and Type must both be present in the parameters, and Type must hold an
            // SQLStandardType value for the cast.
            string dBSource = param.Parameters.FindByName("DBSource").Value.ToString();
            SQLStandardType standardType = (SQLStandardType)param.Parameters.FindByName("Type").Value;

            var dbSource = AppConfig.GetDBSource(dBSource, UserContextCore.Current.IdTenant);
            DataDB db = DataDBFactory.DBCreate(dbSource);

            string typeFilter = String.Empty;

            // The codes are SQL Server sys.objects types: FN for a scalar function, P for a stored
            // procedure, TF for a table-valued function and V for a view. Any type not listed
            // leaves the filter empty, which matches no objects.
            switch (standardType)
            {
                case SQLStandardType.Function:
                    typeFilter = "FN";
                    break;
                case SQLStandardType.StoredProcedure:
                    typeFilter = "P";
                    break;
                case SQLStandardType.TableValueFunction:
                    typeFilter = "TF";
                    break;
                case SQLStandardType.View:
                    typeFilter = "V";
                    break;
            }

            // ISNULL turns a NULL object_definition, returned when the definition cannot be read,
            // into an empty string.
            string query = "SELECT name, ISNULL(object_definition(object_id), '') as [Definition] FROM sys.objects where type = @Type order by sys.objects.name asc";

            entity.AvailableSQL = db.ExecuteRead<ObservableList<SQLStandard>>(query, new DataParameter("@Type", DataType.String, typeFilter));

            return entity;
        }

        #endregion Read

    }
}
