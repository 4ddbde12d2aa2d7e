/*
 * Narrows the purchase-by-product engine to purchase document headers and builds its printed
 * header. GetRecordSelections gives "PASDocTeste" to any base condition that has no table name.
 * GetHeaderSelection adds lines after the base ones in a fixed order: supplier, period,
 * description, then sort order.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class AcquistatoProdottoEngine : FatturatoAcquistatoProdottoEngine
    {
        List<TextItem> mSelezione = new List<TextItem>();
        protected AcquistatoProdottoEngine(string itemName) : base(itemName)
        {
        }

        protected AcquistatoProdottoEntity Entity
        {
            get { return mEntity as AcquistatoProdottoEntity; }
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
            // A zero Anagrafica means no supplier was chosen, so no lookup is made. A non-zero id
            // is resolved through AlbeTorCommon and its RagioneSociale is printed.
            if (Entity.Anagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.Anagrafica);
                selezione.Add(new TextItem("Fornitore: {0}", -1, anagrafica.RagioneSociale));
            }

            // The period choice is three-way: equal month and year give one month, equal years
            // give a month span within one year, and anything else prints both months with both
            // years.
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

            // A null, empty or whitespace-only description adds no line.
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                selezione.Add(new TextItem("Descrizione: {0}", -1, Entity.Descrizione.ToString()));
            }

            // Exactly one of the two ordering lines is added, so the header ends with the sort
            // order.
            if (Entity.OrdinatoPerProdotto)
            {
                selezione.Add(new TextItem("Ordinato per prodotto", -1));
            }
            else
            {
                selezione.Add(new TextItem("Ordinato per fatturato", -1));
            }
            return selezione;
        }

    }
}
