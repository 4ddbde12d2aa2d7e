/*
 * Reads the VAT parameters of one year from COGParametriIva, keyed by the year of the @dataIva
 * parameter. It returns them as a ParametriIva entity that also carries the date passed in.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    /// <summary>
    /// GetEDIType and GetGenericParameterType fix the entity type and declare no typed parameter,
    /// so CreateEDI works from the named parameters alone.
    /// </summary>
    public class ParametriIvaDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Metodi protetti
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriIva);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();

            // @dataIva is returned as DataIva, and only its year selects the row. A date in year N
            // reads the parameters where Anno = N.
            query.Append("SELECT @dataIva as DataIva, Anno, IVATrimestrale, ContoFiscale, PercProrata, PlafondDisponibile, PlafondUtilizzato, PlafondDaProvvisorie, CreditoAnnoPrec, \r\n" +
                                "PlafondResiduo1, PlafondResiduo2, TipoRegimeIVAMargine \r\n" +
                            "FROM COGParametriIva \r\n" +
                            "WHERE Anno = YEAR(@dataIva)");
            
            return DataDBFactory.DBCreate().ExecuteRead<ParametriIva>(query.ToString(), Parameters);
        }
        #endregion
    }
}
