/*
 * Loads a sales document property from ATTProprieta by its code, completed through left joins with
 * warehouse causal data, the emission offer-state description and the bill-of-materials explosion
 * parameters. It then attaches the linked accounting property and accounting causal through
 * AlbeTorCommon. The SQL read must come first, because the codes for those two follow-up lookups
 * are columns of the row it returns.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe che consente di ottenere la singola istanza di ProprietaDocumentoVendita
    /// </summary>
    public class ProprietaDocumentoVenditaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(ProprietaDocumentoVendita);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"SELECT ATTProprieta.*, MAGCausaliMagazzino.CodCausIntra As CodCausIntraMag, MAGCausaliMagazzino.CodDepDefault,MAGCausaliMagazzino.MovDaDepADep, ");
            query.Append(@"MAGCausaliMagazzino.CodDep2, MAGCausaliMagazzino.CodCausale2, STDStatoOfferta.Descrizione AS DescrizioneStatoOffertaEmissione, ");
            query.Append(@"ATTProprieta.EsplosioneAutomaticaRAEE, STDParametriEsplosioneDistinta.* ");
            // Left joins keep the property row even when its warehouse causal, offer state or
            // explosion parameters have no match; the joined columns then come back null.
            query.Append(@"FROM ATTProprieta LEFT JOIN MAGCausaliMagazzino ON ATTProprieta.CodCausaleMag = MAGCausaliMagazzino.CodCausale ");
            // The IdStatoOfferta = 1 condition sits inside the join, so
            // DescrizioneStatoOffertaEmissione is filled only when the property's emission state
            // equals 1. Any other state leaves it null without dropping the row.
            query.Append(@"LEFT JOIN STDStatoOfferta ON ATTProprieta.IdStatoOffertaEmissione = STDStatoOfferta.IdStatoOfferta AND STDStatoOfferta.IdStatoOfferta = 1 ");
            query.Append(@"LEFT JOIN STDParametriEsplosioneDistinta ON ATTProprieta.CodProprieta = STDParametriEsplosioneDistinta.CodProprieta ");
            query.Append(@"WHERE ATTProprieta.CodProprieta = @CodProprieta ");

            // Parameters must supply @CodProprieta; the two accounting lookups below read the
            // ProprietaPN and CausaleContabile values mapped here.
            ProprietaDocumentoVendita proprietaDocumento = DataDBFactory.DBCreate().ExecuteRead<ProprietaDocumentoVendita>(query.ToString(), Parameters);

            // The linked accounting property and accounting reason are loaded through AlbeTor
            // only when their codes are not blank or whitespace.
            if (!string.IsNullOrWhiteSpace(proprietaDocumento.ProprietaPN))
            {
                proprietaDocumento.SetProprietaPN(AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, proprietaDocumento.ProprietaPN));
            }

            if (!string.IsNullOrWhiteSpace(proprietaDocumento.CausaleContabile))
            {
                proprietaDocumento.SetCausaleContabile(AlbeTorCommon.GetCausaliContabili(this.AlbeTor, proprietaDocumento.CausaleContabile));
            }

            return proprietaDocumento;
        }

    }
}
