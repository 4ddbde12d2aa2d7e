/*
 * Loads one ProdottiClienti entity for a single customer. The lookup uses the customer's own
 * article code rather than the internal CodArt. The entity carries the customer's last-sale data
 * and the base unit of measure taken from the article master. The query runs on a new DataDB with
 * the provider's Parameters, which must supply @codArtCliFor and @idAnagrafica.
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
    public class ProdottiClientiCacDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(ProdottiClienti);
        }

        /// <summary>
        /// Returning null declares no typed EDIParam; CreateEDI takes its lookup keys only from
        /// Parameters.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder query = new StringBuilder();

            // The aliases give the last-sale columns the same names the other customer and
            // supplier providers use: ArtCliFor, QtaUltimaOperazione, ImportoUltimaOperazione,
            // DataUltimaOperazione.
            query.Append(@"SELECT MAGArticoliClienti.CodArt, MAGArticoliClienti.IDAnagrafica, UltSconto, CostoSped, QtaMin, MAGAnagraficaArticoli.CodUnMisBase, ArtCliente As ArtCliFor, ");
            query.Append(@"QtaUltVen As QtaUltimaOperazione, CodUnMis, ImpUltVen As ImportoUltimaOperazione, DataUltVen As DataUltimaOperazione, UltCodPag, CodUltDivisa, UltSconto, ");
            query.Append(@"PercUltimoSconto1, PercUltimoSconto2, PercUltimoSconto3, PercUltimoSconto4, UltScontoAValore, GestisciMultipli ");
            query.Append(@"FROM MAGArticoliClienti INNER JOIN MAGAnagraficaArticoli ON MAGArticoliClienti.CodArt = MAGAnagraficaArticoli.CodArt ");
            query.Append(@"INNER JOIN STDAnagrafiche ON MAGArticoliClienti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // Both filters apply together. The inner joins leave out any row whose article is
            // absent from MAGAnagraficaArticoli or whose registry is absent from STDAnagrafiche.
            query.Append(@"WHERE MAGArticoliClienti.ArtCliente = @codArtCliFor AND STDAnagrafiche.IdAnagrafica = @idAnagrafica ");
                        
            // ExecuteRead maps the selected columns, by their aliased names, onto the
            // ProdottiClienti entity.
            return DataDBFactory.DBCreate().ExecuteRead<ProdottiClienti>(query.ToString(), Parameters);
        }
    }
}
