/*
 * Builds a CardMasterSlaves description of a view from the AppConfig database. It reads the master
 * table and its primary key from ViewInfo and the list of slave tables from ViewSlaves, with both
 * reads keyed by the "item" parameter.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    /// <summary>CardMasterSlaves Entity data info provider</summary>
    public class CardMasterSlavesDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CardMasterSlaves);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            var result = this.Create<CardMasterSlaves>();

            // The parameter is looked up as lowercase "item". A value that is not a string becomes
            // null through the as cast.
            var item = Parameters["item"].Value as string;

            DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());

            // One parameter object serves both reads: ViewInfo is matched on Item and ViewSlaves
            // on ViewName.
            var param = new DataParameter("@Item", DataType.String, item);
            var tViewInfo = new DataTable();
            var tViewSlaves = new DataTable();
            db.ExecuteRead(tViewInfo, @"select V.* from ViewInfo V where V.Item = @Item", param);
            db.ExecuteRead(tViewSlaves, "select V.* from ViewSlaves V where V.ViewName = @Item", param);
            // Only the first ViewInfo row is used. With no row, Master and MasterPrimaryKey stay
            // unset, but Slaves is still filled and the result is still marked valid.
            if (tViewInfo.Rows.Count > 0)
            {
                result.Master = tViewInfo.Rows[0].GetField<string>("TblName");
                result.MasterPrimaryKey = tViewInfo.Rows[0].GetField<string>("PrimaryKey");
            }
            result.Slaves = new List<SlaveInfo>();

            // Each ViewSlaves row becomes one SlaveInfo. The RowKey column maps to PrimaryKey, and
            // SlaveOneToMany is read as a bool.
            foreach (DataRow row in tViewSlaves.Rows)
            {
                var si = new SlaveInfo()
                {
                    Table = row.GetField<string>("TableName"),
                    PrimaryKey = row.GetField<string>("RowKey"),
                    ForeignKey  = row.GetField<string>("ForeignKey"),
                    SlaveOneToMany = row.GetField<bool>("SlaveOneToMany")   
                };

                result.Slaves.Add(si);
            }
            result.IsValid = true;
            return result;
        }
    }
}
