/*
 * Reads one warranty by code and returns it as a Garanzia. The Produttore parameter chooses
 * between the CRMGaranzie table and the CRMGaranzieProduttore table. Both queries bind the same
 * @CodGaranzia value.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class GaranzieDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Garanzia);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            // Produttore must be present with a boolean Value, because unboxing a null or non-bool
            // value throws. When it is false, CRMGaranzie is read, including ChiamataGratuita.
            if (!((bool)parameters["Produttore"].Value))
            {
                sqlString.Append("SELECT CodGaranzia, Durata, ChiamataGratuita ");
                sqlString.Append("FROM CRMGaranzie ");
                sqlString.Append("WHERE CodGaranzia = @CodGaranzia ");
            }
            else
            {
                // The manufacturer code is aliased to CodGaranzia so the same Garanzia mapping
                // applies. This branch selects no ChiamataGratuita.
                sqlString.Append("SELECT CodGaranziaProduttore as CodGaranzia, Durata ");
                sqlString.Append("FROM CRMGaranzieProduttore ");
                sqlString.Append("WHERE CodGaranziaProduttore = @CodGaranzia ");
            }

            return DataDBFactory.DBCreate().ExecuteRead<Garanzia>(sqlString.ToString(), parameters);
        }
    }
}
