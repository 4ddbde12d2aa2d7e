/*
 * Supplies the ParametriBelveNor data for every EDI name. It reads the single row with IdParametri
 * 1 from the parametri table of the AppConfig database and picks the tenant filter from the
 * provider's Parameters.
 */
using System;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.Engines.Factory
{
    public class ParametriBelveNorFactory : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Every EDI name maps to ParametriBelveNor.
        /// </summary>
        protected override Type GetEDIType(string ediName)
        {
            // The ediName is not inspected, so every name resolves to the same type.
            return typeof(ParametriBelveNor);
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Crea l'EDI
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB pDB = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());

            bool multiTenant = false;
            // An absent IsMultiTenant parameter leaves multiTenant false. If it is present, its
            // value goes through Convert.ToBoolean, which throws on text that is not a boolean.
            DataParameter dataParameter = Parameters.FindByName("IsMultiTenant");

            if (dataParameter != null)
            {
                multiTenant = Convert.ToBoolean(dataParameter.Value);
            }

            DataParameters param = new DataParameters();

            StringBuilder strCommand = new StringBuilder();

            strCommand.Append("select * from parametri ");
            strCommand.Append("where IdParametri = 1 ");
            strCommand.Append("and IDTenant = @IDTenant ");

            // A single-tenant setup always queries tenant 1. A multi-tenant one uses the caller's
            // IDTenant parameter when supplied and otherwise the current user's IdTenant.
            if (!multiTenant)
            {
                param.Add(new DataParameter("@IDTenant", DataType.Int, 1));
            }
            else
            {
                if (Parameters.Contains("IDTenant"))
                {
                    param.Add(Parameters["IDTenant"]);
                }
                else
                {
                    param.Add(new DataParameter("@IDTenant", DataType.Int, Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant));
                }
            }

            // The tenant value is bound as the @IDTenant parameter of the query rather than
            // written into the SQL text.
            return pDB.ExecuteRead<ParametriBelveNor>(strCommand.ToString(), param);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            throw new NotImplementedException();
        }
    }
}
