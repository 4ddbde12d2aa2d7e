/*
 * Reads every ANAModRipCdcRighe row whose CodRiparto equals @modelloDiRiparto from the provider's
 * Parameters, in IdRigaRiparto order, and returns them as an array of RigaModelloDiRiparto.
 */
namespace Pellarex.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using EstroAF;
    using EstroAF.Engines;

    public class RigaModelloDiRipartoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaModelloDiRiparto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            // No typed parameter entity is declared, since the query takes its value from
            // this.Parameters.
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            StringBuilder lSBld = new StringBuilder();

            lSBld.Append("SELECT MRCDCR.CodRiparto, MRCDCR.CodCdc, MRCDCR.CodSottoCdc, MRCDCR.CodContoAnalitico, MRCDCR.PercRiparto, MRCDCR.Annotazioni, PDCA.Descrizione AS DescrizionePDC ");
            lSBld.Append("FROM ANAModRipCdcRighe MRCDCR ");
            // Rows without a matching account are kept, with DescrizionePDC NULL.
            lSBld.Append("LEFT JOIN ANAPianoconti PDCA ON MRCDCR.CodContoAnalitico = PDCA.CodConto ");
            lSBld.Append("WHERE MRCDCR.CodRiparto = @modelloDiRiparto ");
            lSBld.Append("ORDER BY MRCDCR.IdRigaRiparto ");

            EntityDataInfoBase[] lResult = DataDBFactory.DBCreate().ExecuteRead<List<RigaModelloDiRiparto>>(lSBld.ToString(), this.Parameters).ToArray();

            return lResult;
        }
    }
}
