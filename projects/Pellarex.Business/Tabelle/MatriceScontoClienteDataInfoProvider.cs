/*
 * Finds the customer discount matrix for a customer and product on a price-list date. It tries
 * four queries in priority order and returns the first valid match. The first two look for rows
 * bound to the specific customer, first by product and then by product discount category. The last
 * two fall back to rows for the customer category, again by product and then by product category.
 * All four share one parameter set and one DataDB instance.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class MatriceScontoClienteDataInfoProvider : EntityDataInfoProviderBase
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
            DataDB dataDB = DataDBFactory.DBCreate();

            //PRIORITA' PER SCONTO PER ARTICOLO E CATEGORIA SPECIFICO CLIENTE
            sb.Append("SELECT CategoriaAnagrafica = MS.CodCatCliente, CodCatScontoArt, cs.CodCatSconto, Descrizione, PercSconto1, TipoSconto1, PercSconto2, TipoSconto2,  ");
            sb.Append("PercSconto3, TipoSconto3, PercSconto4, TipoSconto4, ScontoAValore, TipoScontoAValore ");
            sb.Append("FROM STDScontiClientiArticolo MS INNER JOIN STDCategorieSconti CS 	ON MS.CodCatSconto = CS.CodCatSconto ");
            // ISNULL on both sides lets a null @IdAnagrafica or @Prodotto match rows whose value
            // is null, 0 or empty. Requiring an empty CodCatScontoArt keeps category rows out of
            // this product-level step.
            sb.Append("WHERE ISNULL(MS.IDAnagrafica, 0) = ISNULL(@IdAnagrafica,0) AND ISNULL(MS.CodArt,'') = ISNULL(@Prodotto,'') AND ISNULL(MS.CodCatScontoArt,'') = '' ");
            // Both validity bounds are inclusive, so a row that starts or ends on @DataListino
            // still applies.
            sb.Append("AND DataInizioValidita <= @DataListino AND DataFineValidita >= @DataListino ");

            MatriceSconto matriceSconto = dataDB.ExecuteRead<MatriceSconto>(sb.ToString(), parameters);

            // A valid result ends the search here, so a customer-specific product discount takes
            // priority over every later step.
            if (matriceSconto.IsValid)
                return matriceSconto;

            //PRIORITA' PER CATEGORIA ARTICOLO SPECIFICO CLIENTE
            sb.Clear();
            sb.Append("SELECT CategoriaAnagrafica = MS.CodCatCliente, CodCatScontoArt, cs.CodCatSconto, Descrizione, PercSconto1, TipoSconto1, PercSconto2, TipoSconto2,  ");
            sb.Append("PercSconto3, TipoSconto3, PercSconto4, TipoSconto4, ScontoAValore, TipoScontoAValore ");
            sb.Append("FROM STDScontiClientiArticolo MS INNER JOIN STDCategorieSconti CS 	ON MS.CodCatSconto = CS.CodCatSconto ");
            // This mirrors the first step: the product discount category must equal
            // @CategoriaProdotto, and the row must have no product code.
            sb.Append("WHERE ISNULL(MS.IDAnagrafica, 0) = ISNULL(@IdAnagrafica,0) AND ISNULL(MS.CodCatScontoArt,'') = ISNULL(@CategoriaProdotto,'') AND ISNULL(MS.CodArt,'') = '' ");
            sb.Append("AND DataInizioValidita <= @DataListino AND DataFineValidita >= @DataListino ");

            matriceSconto = dataDB.ExecuteRead<MatriceSconto>(sb.ToString(), parameters);

            if (matriceSconto.IsValid)
                return matriceSconto;
            
            //PRIORITA' PER SCONTO PER ARTICOLO PER CATEGORIA CLIENTE
            sb.Clear();
            sb.Append("SELECT CategoriaAnagrafica = MS.CodCatCliente, CodCatScontoArt, cs.CodCatSconto, Descrizione, PercSconto1, TipoSconto1, PercSconto2, TipoSconto2,  ");
            sb.Append("PercSconto3, TipoSconto3, PercSconto4, TipoSconto4, ScontoAValore, TipoScontoAValore ");
            sb.Append("FROM STDScontiClientiArticolo MS INNER JOIN STDCategorieSconti CS 	ON MS.CodCatSconto = CS.CodCatSconto ");
            // IDAnagrafica must be null or 0 here, so only rows not bound to a single customer are
            // considered, matched on @CategoriaAnagrafica instead.
            sb.Append("WHERE ISNULL(MS.IDAnagrafica, 0) = 0 AND ISNULL(MS.CodCatCliente, 0) = ISNULL(@CategoriaAnagrafica,0) AND ISNULL(MS.CodArt,'') = ISNULL(@Prodotto,'') ");
            sb.Append("AND DataInizioValidita <= @DataListino AND DataFineValidita >= @DataListino ");
            // Category-level rows apply only when @TipoAnagrafica is 1, or when it is 3 and the
            // row has ValidaSuLeads set to 1. Any other value finds nothing in this step or the
            // next.
            sb.Append("AND (@TipoAnagrafica = 1 OR (@TipoAnagrafica = 3 AND MS.ValidaSuLeads = 1)) ");

            matriceSconto = dataDB.ExecuteRead<MatriceSconto>(sb.ToString(), parameters);

            if (matriceSconto.IsValid)
                return matriceSconto;

            //PRIORITA' PER CATEGORIA ARTICOLO PER CATEGORIA CLIENTE
            sb.Clear();
            sb.Append("SELECT CategoriaAnagrafica = MS.CodCatCliente, CodCatScontoArt, cs.CodCatSconto, Descrizione, PercSconto1, TipoSconto1, PercSconto2, TipoSconto2,  ");
            sb.Append("PercSconto3, TipoSconto3, PercSconto4, TipoSconto4, ScontoAValore, TipoScontoAValore ");
            sb.Append("FROM STDScontiClientiArticolo MS INNER JOIN STDCategorieSconti CS 	ON MS.CodCatSconto = CS.CodCatSconto ");
            sb.Append("WHERE ISNULL(MS.IDAnagrafica, 0) = 0 AND ISNULL(MS.CodCatCliente, 0) = ISNULL(@CategoriaAnagrafica,0) AND ISNULL(MS.CodCatScontoArt,'') = ISNULL(@CategoriaProdotto,'') ");
            sb.Append("AND DataInizioValidita <= @DataListino AND DataFineValidita >= @DataListino ");
            sb.Append("AND (@TipoAnagrafica = 1 OR (@TipoAnagrafica = 3 AND MS.ValidaSuLeads = 1)) ");

            matriceSconto = dataDB.ExecuteRead<MatriceSconto>(sb.ToString(), parameters);

            // The last result is returned whether it is valid or not, so callers must check
            // IsValid to tell a match from no discount.
            return matriceSconto;
        }
    }
}
