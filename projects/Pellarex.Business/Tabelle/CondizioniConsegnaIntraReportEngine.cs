/*
 * Prints the Intrastat delivery conditions table by numeric id. The range DalCodice to AlCodice
 * becomes a list of ints that filters idCondConsegna on STDCondConsegnaIntra. The header shows the
 * Gruppo of each bound rather than its id.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CondizioniConsegnaIntraReportEngine : InvioMailBaseReportEngine
    {
        protected CondizioniConsegnaIntraReportEngine(string itemName) : base(itemName) { }

        protected CondizioniConsegnaIntraReportEntity Entity
        {
            get { return mEntity as CondizioniConsegnaIntraReportEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();

            // The ids come from UtilityGestionale.CodiciDaA rather than a data layer, and an empty
            // list adds no idCondConsegna condition.
            List<int> condizioni = UtilityGestionale.CodiciDaA(Entity.DalCodice,
                                                               Entity.AlCodice,
                                                               false);


            if (condizioni.Count > 0)
            {
                parameters.Add(new DataParameter("idCondConsegna", "idCondConsegna", "STDCondConsegnaIntra", DataType.Int, Operator.In, condizioni));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var header = base.GetHeaderSelection();
            // An id of 0 or below skips the lookup. A bound whose record is not IsValid adds no
            // line, so only bounds that resolve to a record appear.
            if (Entity.DalCodice > 0)
            {
                CondizioniConsegnaIntrastat dal = AlbeTorTabelle.GetCondizioniConsegnaIntrastat(AlbeTor, Entity.DalCodice);
                if (dal.IsValid) header.Add(new TextItem("Dal Gruppo: {0}", -1, dal.Gruppo));
            }
            if (Entity.AlCodice > 0)
            {
                CondizioniConsegnaIntrastat al = AlbeTorTabelle.GetCondizioniConsegnaIntrastat(AlbeTor, Entity.AlCodice);
                if (al.IsValid) header.Add(new TextItem("Al Gruppo: {0}", -1, al.Gruppo));
            }

            return header;
        }

    }
}
