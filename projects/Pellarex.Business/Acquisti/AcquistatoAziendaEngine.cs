/*
 * Narrows the purchase totals engine to purchase document headers and adds the chosen month range
 * to the printed header. GetRecordSelections takes the base conditions and gives the table name
 * "PASDocTeste" to any condition that arrives without one. GetHeaderSelection appends one period
 * line after the base lines. Both methods read the parameters through the typed Entity property.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class AcquistatoAziendaEngine : FatturatoAcquistatoAziendaEngine
    {
        protected AcquistatoAziendaEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// mEntity must hold an AcquistatoAziendaEntity, because the as cast otherwise yields null
        /// and the header code fails on the first member access.
        /// </summary>
        protected AcquistatoAziendaEntity Entity
        {
            get { return mEntity as AcquistatoAziendaEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters dataParameters = base.GetRecordSelections();
            foreach (DataParameter dataParameter in dataParameters)
            {
                if (dataParameter.TableName == "")
                {
                    dataParameter.TableName = "PASDocTeste";
                }
            }

            return dataParameters;

        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selezione = base.GetHeaderSelection();

            // If both month and year are equal, the single-month line is used. If only the years
            // are equal, the line runs from month to month within that year. Any other mix,
            // including equal months in different years, uses the full four-part line. For
            // example, MeseDa 1 and MeseA 4 in the same year take the second branch.
            if (Entity.MeseDa == Entity.MeseA && Entity.AnnoDa == Entity.AnnoA)
            {
                selezione.Add(new TextItem("Mese di {0} del {1}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString()));
            }
            else if (Entity.AnnoDa == Entity.AnnoA)
            {
                selezione.Add(new TextItem("Dal mese di {0} al mese di {1} del {2}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()));
            }
            else
            {
                selezione.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()));
            }

            return selezione;
        }
    }
}
