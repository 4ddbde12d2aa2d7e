using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Factory per le entity info
    /// </summary>
    public sealed class EntityDataInfoSQLProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Costruttore di default
        /// </summary>
        public EntityDataInfoSQLProvider()
        {

        }

        /// <summary>
        /// Permette di reperire il tipo dell'EDI da creare.
        /// </summary>
        /// <param name="EDIName">Nome dell'EDI</param>
        protected override Type GetEDIType(string EDIName)
        {
            // Every EDI name maps to the same type here; the name is never consulted.
            return typeof(EntityDataInfoSQL);
        }

        /// <summary>
        /// Metodo virtuale che restituisce il tipo del paramtro generico 
        /// utilizzato dell'istanza dell'IEntityDataInfo
        /// </summary>
        /// <returns>Permette di reperire il tipo personalizzato relativo alla gestione di dati generici</returns>
        protected override Type GetGenericParameterType(string ediName)
        {
            // This provider uses no generic parameter type.
            return null;
        }

        /// <summary>
        /// Create an EntityDataInfo dynamically
        /// </summary>
        /// <param name="ediName">Where the EDI name is</param>
        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            // Config.Sql must be non-empty. An empty query throws before any database access
            // happens.
            var config = this.Config;
            if (string.IsNullOrEmpty(config.Sql))
                throw new Exception("La sql è vuota.");

            EntityDataInfoSQL entity = new EntityDataInfoSQL();
            // Rows are read straight into entity.Data. IsValid is false only when the query
            // returns no rows.
            DataDBFactory.DBCreate().ExecuteRead(entity.Data, config.Sql, Parameters);
            if (entity.Data.Rows.Count == 0)
                entity.IsValid = false;
            else
                entity.IsValid = true;
            return entity;
        }


        /// <summary>
        /// Create an EntityDataInfo dynamically
        /// </summary>
        /// <param name="ediName">Where the EDI name is</param>
        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            var config = this.Config;
            if (string.IsNullOrEmpty(config.Sql))
                throw new Exception("La sql è vuota.");

            var entityList = new List<EntityDataInfoBase>();

            var db = DataDBFactory.DBCreate();
            var dt = new System.Data.DataTable();
            db.ExecuteRead(dt, config.Sql, Parameters);
            foreach (DataRow dr in dt.Rows)
            {
                // Each result row gets a new instance of the configured entity type, so the array
                // follows the row order of the query.
                var item = TypeHelper.Create(config.EntityQualifiedName) as EntityDataInfoBase;
                FillDataEntity(item, dr);
                entityList.Add(item);
            }
            return entityList.ToArray();
        }




        /// <summary>
        /// Metodo che effettua il fill del data object
        /// </summary>
        /// <param name="entity">Entity con i dati</param>
        /// <param name="dt">System.Data.DataTable con i dati</param>
        /// <returns>EntityDataInfoBase</returns>
        private EntityDataInfoBase FillDataEntity(EntityDataInfoBase entity, System.Data.DataTable dt)
        {
            entity.IsValid = dt.Rows.Count > 0;
            if (entity.IsValid)
                return FillDataEntity(entity, dt.Rows[0]);
            else
                return entity;
        }

        /// <summary>
        /// Metodo che effettua il fill del data object
        /// </summary>
        /// <param name="entity">Entity con i dati</param>
        /// <param name="row">System.Data.DataRow con i dati</param>
        private EntityDataInfoBase FillDataEntity(EntityDataInfoBase entity, System.Data.DataRow row)
        {
            // fieldName is declared outside the try so the wrapped error can name the last column
            // being mapped when the failure happened.
            string fieldName = null;
            try
            {
                var entityInfo = (entity as object).GetType();
                // Non-public instance properties count too. Only properties with a ColumnAttribute
                // are filled, and only the first such attribute is used.
                var properties = entityInfo.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                entity.IsValid = true;
                foreach (var property in properties)
                {
                    var attrs = property.GetCustomAttributes(typeof(ColumnAttribute), true);
                    if (attrs == null || attrs.Length == 0)
                        continue;
                    var columnAttribute = attrs[0] as ColumnAttribute;
                    fieldName = columnAttribute.Name;
                    // Every mapped column must exist in the result; one missing column aborts the
                    // whole fill.
                    if (!row.Table.Columns.Contains(fieldName))
                        throw new Exception("Il campo non esiste");

                    var fieldValue = DataTableHelper.GetField<object>(row, fieldName);
                    // NULL values become the default value of the column's data type rather than
                    // null.
                    if (fieldValue == DBNull.Value || fieldValue == null)
                        fieldValue = DBHelper.GetDefaultValue(row.Table.Columns[fieldName].DataType);

                    property.SetValue(entity, fieldValue ,null);
                }
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried over, together with the
                // column name.
                throw new Exception(string.Format("Errore di creazione EDI FieldName {0} Errore {1}", fieldName, ex.Message));
            }
            return entity;
        }


    }
}
