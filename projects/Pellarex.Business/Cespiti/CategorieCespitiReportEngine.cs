/*
 * Adds the DallaCategoria/AllaCategoria range to the header and to the record selection of the
 * asset category report, on top of InvioMailBaseReportEngine's lists. Blank bounds are left out of
 * the header, and the codes returned by CodBetween become an IN condition on CodCategoria of
 * CSPCategorieCespiti.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Cespiti
{
    public class CategorieCespitiReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected CategorieCespitiReportEngine(string itemName) : base(itemName) { }

        protected CategorieCespitiReportEntity Entity { get { return this.mEntity as CategorieCespitiReportEntity; } }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();

            // Each bound appears only when it is not blank or whitespace, so an unfiltered run
            // adds nothing here.
            if (!string.IsNullOrWhiteSpace(Entity.DallaCategoria)) header.Add(new TextItem("Dalla Categoria: " + Entity.DallaCategoria));
            if (!string.IsNullOrWhiteSpace(Entity.AllaCategoria)) header.Add(new TextItem("Alla Categoria: " + Entity.AllaCategoria));

            return header;
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // The string length for the range is read from the attribute on DallaCategoria.
            List<string> codice = CreateDataLayer<Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DallaCategoria, Entity.AllaCategoria, Entity.GetStringLenFromAttribute("DallaCategoria"), false, "CSPCategorieCespiti", "CodCategoria");

            // When no codes come back, no filter is added and the base selections stand alone.
            if (codice.Count > 0)
                param.Add(new DataParameter("CodCategoria", "CodCategoria", "CSPCategorieCespiti", DataType.String, Operator.In, codice));

            return param;
        }
    }
}
