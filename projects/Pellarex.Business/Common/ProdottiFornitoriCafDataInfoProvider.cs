/*
 * Loads one ProdottiFornitori entity for a single supplier. The lookup uses the supplier's own
 * article code (ArtFornitore) and the registry id, and returns last-purchase data, supplier terms
 * and the base unit of measure from the article master. It selects the same columns as
 * ProdottiFornitoriDataInfoProvider; only the WHERE clause differs, and both fill
 * ProdottiFornitori, so a change to one select list belongs in the other too. Parameters must
 * supply @codArtCliFor and @idAnagrafica, the same names the customer provider uses.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe che consente di ottenere la singola istanza di ProdottiFornitori
    /// </summary>
    public class ProdottiFornitoriCafDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(ProdottiFornitori);
        }

        /// <summary>
        /// Null means no typed EDIParam; the lookup keys come only from the provider's Parameters.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder query = new StringBuilder();

            // Last-purchase columns take the same aliases as the customer providers. Validity
            // dates, lead time, reorder lot and qualification class are returned only for
            // suppliers.
            query.Append(@"SELECT MAGArticoliFornitori.CodArt, MAGArticoliFornitori.IDAnagrafica, MAGArticoliFornitori.UltSconto, MAGArticoliFornitori.CostoSped, MAGArticoliFornitori.QtaMin, MAGAnagraficaArticoli.CodUnMisBase, ");
            query.Append(@"MAGArticoliFornitori.ArtFornitore As ArtCliFor, MAGArticoliFornitori.QtaUltAcq As QtaUltimaOperazione, MAGArticoliFornitori.CodUnMis, MAGArticoliFornitori.ImpUltAcq As ImportoUltimaOperazione, MAGArticoliFornitori.DataUltAcq As DataUltimaOperazione, ");
            query.Append(@"MAGArticoliFornitori.UltCodPag, MAGArticoliFornitori.CodUltDivisa, MAGArticoliFornitori.UltSconto, MAGArticoliFornitori.PercUltimoSconto1, MAGArticoliFornitori.PercUltimoSconto2, MAGArticoliFornitori.PercUltimoSconto3, MAGArticoliFornitori.PercUltimoSconto4, MAGArticoliFornitori.UltScontoAValore, MAGArticoliFornitori.DataFinValidita, MAGArticoliFornitori.DataInValidita, ");
            query.Append(@"MAGArticoliFornitori.LeadTime, MAGArticoliFornitori.LottoRiordino, MAGArticoliFornitori.Tempo, MAGArticoliFornitori.UltTempo, MAGArticoliFornitori.GestisciMultipli, MAGArticoliFornitori.CodClasseQualificazione  ");                              
            query.Append(@"FROM MAGArticoliFornitori INNER JOIN STDAnagrafiche ON MAGArticoliFornitori.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            query.Append(@"INNER JOIN MAGAnagraficaArticoli ON MAGArticoliFornitori.CodArt = MAGAnagraficaArticoli.CodArt ");
            // This filters on the supplier's article code, not the internal CodArt. The inner
            // joins drop rows whose supplier registry or article master entry is missing.
            query.Append(@"WHERE MAGArticoliFornitori.ArtFornitore = @codArtCliFor AND STDAnagrafiche.IdAnagrafica = @idAnagrafica ");

            // A fresh DataDB from DataDBFactory runs the query with Parameters and maps the
            // aliased columns onto ProdottiFornitori.
            return DataDBFactory.DBCreate().ExecuteRead<ProdottiFornitori>(query.ToString(), Parameters);
        }
    }
}
