/*
 * Builds the list of variant categories for an article. It first reads how many variants the
 * article declares (NrVarianti). For each index from 1 to that count, it joins the article's
 * MAGArticoliVarianti row to MAGVariantiTeste through the numbered column CodCategoriaVariante{i},
 * and each query adds one entity to the result. One StringBuilder and one DataParameters instance
 * are reused across all queries, and the builder is cleared before each one.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class CategorieVariantiArticoloProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CategorieVariantiArticolo);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            StringBuilder Sql = new StringBuilder();
            DataParameters Parametri = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            // This stays 0 when Articolo is null or blank, so no query runs and the empty array is
            // returned.
            short nrVariante = 0;
            string articolo = (string)Parameters["Articolo"].Value;

            if (!string.IsNullOrWhiteSpace(articolo))
            {
                Parametri.Add(new DataParameter("articolo", DataType.String, articolo));

                Sql.Clear();
                // ISNULL turns a null variant count into 0, which also leads to the empty result.
                Sql.Append("SELECT ISNULL(AA.NrVarianti, 0) AS NrVarianti ");
                Sql.Append("FROM MAGAnagraficaArticoli AA ");
                Sql.Append("WHERE AA.CodArt = @articolo ");
                nrVariante = db.ExecuteScalar<short>(Sql.ToString(), Parametri);
            }

            if (nrVariante > 0)
            {
                List<CategorieVariantiArticolo> Result = new List<CategorieVariantiArticolo>();

                for (int i = 1; i <= nrVariante; i++)
                {
                    Sql.Clear();
                    Sql.Append("SELECT VT.CodCategoriaVariante, VT.Descrizione  ");
                    Sql.Append("FROM MAGArticoliVarianti AV ");
                    // The join column name is built from the loop index: for example, with
                    // NrVarianti = 3 the three queries join on CodCategoriaVariante1,
                    // CodCategoriaVariante2 and CodCategoriaVariante3, in that order.
                    Sql.Append("INNER JOIN MAGVariantiTeste VT ON AV.CodCategoriaVariante" + i.ToString() + " = VT.CodCategoriaVariante ");
                    Sql.Append("WHERE AV.CodArt = @articolo ");
                    Result.Add(db.ExecuteRead<CategorieVariantiArticolo>(Sql.ToString(), Parametri));
                }

                return Result.ToArray();
            }
            else
            {
                // An empty array is returned instead of null, so callers can iterate without a
                // null check.
                List<CategorieVariantiArticolo> Result = new List<CategorieVariantiArticolo>();
                return Result.ToArray();
            }
        }
    }
}
