/*
 * Loads one balance-sheet model from CNSSchemiExcel by its schema id. Multi-item loading is left
 * entirely to the base class.
 */
using System;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class ModelliBilanciDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Overrides

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ModelliBilanci);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            var parameters = base.Parameters;
            var dataBase = EstroAF.DataDBFactory.DBCreate();
           

            // The id column is IdSchema, but it is bound to a parameter named @IdModello. That is
            // the name the caller's Parameters must carry.
            var sqlQuery = @"SELECT * FROM CNSSchemiExcel WHERE IdSchema = @IdModello";
            return dataBase.ExecuteRead<ModelliBilanci>(sqlQuery.ToString(), parameters);
        }

        /// <summary>
        /// Adds no behaviour of its own and only calls the base implementation.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            return base.CreateEDIArray(entityName);
        }

        #endregion
    }
}
