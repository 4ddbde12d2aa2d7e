/*
 * Reads the CRM calendar-properties row whose IdProprietaCalendario is 1 from
 * CRMProprietaCalendario into a ParametriCRM. It runs a single query through a new DataDB.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.Common
{
    public class ParametriCRMDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriCRM);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters dataParameters = this.Parameters;
            StringBuilder query = new StringBuilder();
            query.Append("SELECT * ");
            query.Append("FROM CRMProprietaCalendario ");
            // The key is a constant, so entityName and the contents of Parameters do not change
            // which row is read. The parameters are still handed to ExecuteRead unchanged.
            query.Append("WHERE IdProprietaCalendario = 1 ");

            return DataDBFactory.DBCreate().ExecuteRead<ParametriCRM>(query.ToString(), dataParameters);
        }
        #endregion
    }
}
