/*
 * Looks up the supplier discount matrix for a supplier category and a product discount category.
 * It joins STDScontiPerCategorieFornitore to STDCategorieScontiFornitore to bring in the
 * percentages, types and value discount. It runs a single query, with no customer-specific rows
 * and no validity dates.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class MatriceScontoFornitoreDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(MatriceSconto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT CategoriaAnagrafica = MS.CodCatFornitore, CodCatScontoArt, cs.CodCatSconto, Descrizione, PercSconto1, TipoSconto1, PercSconto2, TipoSconto2,  ");
            sb.Append("PercSconto3, TipoSconto3, PercSconto4, TipoSconto4, ScontoAValore, TipoScontoAValore ");
            sb.Append("FROM STDScontiPerCategorieFornitore MS INNER JOIN STDCategorieScontiFornitore CS 	ON MS.CodCatSconto = CS.CodCatSconto ");
            // ISNULL on both sides makes a null parameter match rows whose column is null or
            // empty; for example, a null @CategoriaProdotto finds rows with no product category.
            sb.Append("WHERE ISNULL(MS.CodCatFornitore,'') = ISNULL(@CategoriaAnagrafica,'') AND ISNULL(MS.CodCatScontoArt, '') = ISNULL(@CategoriaProdotto,'') ");

            return Pellarex.EstroAF.DataDBFactory.DBCreate().ExecuteRead<MatriceSconto>(sb.ToString(), parameters);
        }
    }
}
