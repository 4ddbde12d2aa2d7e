/*
 * Prints the daily exchange rate table. The header echoes the From and To dates in the current
 * user's format, and a @Cambio formula passes the company's exchange rate precision to the report.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CambiGiornalieriReportEngine : InvioMailBaseReportEngine
    {
        protected CambiGiornalieriReportEngine(string itemName) : base(itemName) { }

        protected CambiGiornalieriReportEntity Entity
        {
            get { return mEntity as CambiGiornalieriReportEntity; }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var header = base.GetHeaderSelection();
            FormatInfo formato = CurrentUserContext.Data(UserContext.Current);

            // Dates that DBHelper judges null are left out of the header. This class adds no
            // record filter on the dates.
            if (!DBHelper.IsNullDate(Entity.DataDa)) header.Add(new TextItem("Dal : " + TypeExtensions.ToString(Entity.DataDa, formato), -1));
            if (!DBHelper.IsNullDate(Entity.DataA)) header.Add(new TextItem("Al : " + TypeExtensions.ToString(Entity.DataA, formato), -1));
            return header;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();
            parameters.Add(new DataParameter("@Cambio", DataType.Int, AlbeTorCommon.GetParametriAzienda(this.AlbeTor).PrecisioneCambio));
            return parameters;
        }
    }
}
