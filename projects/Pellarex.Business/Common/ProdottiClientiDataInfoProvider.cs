/*
 * Reads the customer-specific data for one product and one registry record. It takes the
 * MAGArticoliClienti row and joins it to the product master, for the base unit of measure, and to
 * STDAnagrafiche. The last-sale columns are renamed through aliases.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe che consente di ottenere la singola istanza di ProdottiClienti
    /// </summary>
    public class ProdottiClientiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(ProdottiClienti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder query = new StringBuilder();

            // UltSconto appears in this column list and again in the next clause.
            query.Append(@"SELECT MAGArticoliClienti.CodArt, MAGArticoliClienti.IDAnagrafica, UltSconto, CostoSped, QtaMin, MAGAnagraficaArticoli.CodUnMisBase, ");
            // The aliases rename ArtCliente and the last-sale quantity, amount and date, so the
            // result carries ArtCliFor and the ...UltimaOperazione names instead of the table's
            // column names.
            query.Append(@"MAGArticoliClienti.ArtCliente As ArtCliFor, QtaUltVen As QtaUltimaOperazione, CodUnMis, ImpUltVen As ImportoUltimaOperazione, DataUltVen As DataUltimaOperazione, ");
            query.Append(@"UltCodPag, CodUltDivisa, UltSconto, PercUltimoSconto1, PercUltimoSconto2, PercUltimoSconto3, PercUltimoSconto4, UltScontoAValore, GestisciMultipli ");
            // Both joins are inner joins, so no row is returned if the product is missing from
            // MAGAnagraficaArticoli or the registry id is missing from STDAnagrafiche.
            query.Append(@"FROM MAGArticoliClienti INNER JOIN MAGAnagraficaArticoli ON MAGArticoliClienti.CodArt = MAGAnagraficaArticoli.CodArt ");
            query.Append(@"INNER JOIN STDAnagrafiche ON MAGArticoliClienti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // Parameters must supply @codArt and @idAnagrafica.
            query.Append(@"WHERE MAGAnagraficaArticoli.CodArt = @codArt AND STDAnagrafiche.IdAnagrafica = @idAnagrafica ");

            return DataDBFactory.DBCreate().ExecuteRead<ProdottiClienti>(query.ToString(), Parameters);
        }
    }
}
