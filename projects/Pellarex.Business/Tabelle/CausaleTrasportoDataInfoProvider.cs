/*
 * Loads one transport reason from STDCausaliTrasporto by its code. It binds @CodCauTrasporto from
 * the provider's Parameters and maps the CodCauTrasporto and Descrizione columns into a
 * CausaleTrasporto.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class CausaleTrasportoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The type is fixed, whatever EDIName is passed, so callers always get a CausaleTrasporto.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CausaleTrasporto);
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT CodCauTrasporto, Descrizione FROM STDCausaliTrasporto WHERE CodCauTrasporto = @CodCauTrasporto");

            return dataDB.ExecuteRead<CausaleTrasporto>(sbQuery.ToString(), parameters);
        }
    }
}
