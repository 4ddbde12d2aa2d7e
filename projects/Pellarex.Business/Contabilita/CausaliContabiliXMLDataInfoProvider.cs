/*
 * Builds the XML tree of accounting causals that is served as a CausaliContabiliXML entity.
 * CreateEDI reads every causal row through CercaCausali, then writes a Root element holding two
 * Node groups: causals with a nonzero TipoRegIva go under key PND, and those with TipoRegIva zero
 * go under key PN. Within each group the rows are sorted by description. The entity type is the
 * same whatever name is asked for, and no generic parameter type is used.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using System.Data;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class CausaliContabiliXMLDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CausaliContabiliXML);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder result = new StringBuilder();
            DataTable dtCausali = new DataTable();

            dtCausali = CercaCausali(true);
            result.Append("<Root Text= \"Causali\" Key=\"kRoot\" xmlns=\"\">");
            result.Append("<Node Text=\"Prime Note Documento\" Key=\"PND\">");
            // DataTable.Select filters and sorts in memory. This filter and the one in the next
            // loop split the rows on TipoRegIva, so a row with value 0 appears only under PN and
            // any other value appears only under PND.
            foreach (DataRow row in dtCausali.Select("TipoRegIva <> 0", "Descrizione ASC"))
            {
                // Description and code are escaped so that quotes, ampersands or angle brackets in
                // them cannot break the attribute markup; the numeric TipoRegIva needs no
                // escaping.
                result.AppendFormat("<Node Text=\"{0}\" Key=\"{1}\" TipoRegIva=\"{2}\"/>",
                                    System.Security.SecurityElement.Escape(DataTableHelper.GetField<string>(row, "Descrizione")),
                                    System.Security.SecurityElement.Escape(DataTableHelper.GetField<string>(row, "CodCausale")),
                                    DataTableHelper.GetField<short>(row, "TipoRegIva").ToString());
            }
            result.Append("</Node>");

            result.Append("<Node Text=\"Prime Note Contabili\" Key=\"PN\">");
            foreach (DataRow row in dtCausali.Select("TipoRegIva = 0", "Descrizione ASC"))
            {
                result.AppendFormat("<Node Text=\"{0}\" Key=\"{1}\" TipoRegIva=\"{2}\"/>",
                                    System.Security.SecurityElement.Escape(DataTableHelper.GetField<string>(row, "Descrizione")),
                                    System.Security.SecurityElement.Escape(DataTableHelper.GetField<string>(row, "CodCausale")),
                                    DataTableHelper.GetField<short>(row, "TipoRegIva").ToString());
            }
            result.Append("</Node>");
            result.Append("</Root>");
            return new CausaliContabiliXML(result.ToString());
        }

        private DataTable CercaCausali(bool causaliIva)
        {
            DataDB DB = DataDBFactory.DBCreate();
            DataTable dtCausali = new DataTable();
            StringBuilder sbQuery = new StringBuilder();

            // There is no WHERE clause, so every causal is read; the split into the two groups
            // happens afterwards in CreateEDI.
            sbQuery.Append("SELECT CodCausale, Descrizione, TipoRegIva FROM COGCausaliContabili ");

            DB.ExecuteRead(dtCausali, sbQuery.ToString());

            return dtCausali;
        }
    }
}
