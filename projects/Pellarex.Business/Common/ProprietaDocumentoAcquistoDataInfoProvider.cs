/*
 * Loads a purchase document property from PASProprieta by its code, completed through left joins
 * with warehouse causal data, the emission offer-state description and the bill-of-materials
 * explosion parameters. It then attaches the linked accounting property and accounting causal
 * through AlbeTorCommon. The SQL read must come first, because the codes for those two follow-up
 * lookups are columns of the row it returns.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe che consente di ottenere la singola istanza di ProprietaDocumentoAcquisto
    /// </summary>
    public class ProprietaDocumentoAcquistoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(ProprietaDocumentoAcquisto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder query = new StringBuilder();

            query.Append(@"SELECT PASProprieta.*, MAGCausaliMagazzino.CodCausIntra As CodCausIntraMag, MAGCausaliMagazzino.CodDepDefault, MAGCausaliMagazzino.MovDaDepADep, ");
            query.Append(@"MAGCausaliMagazzino.CodDep2, MAGCausaliMagazzino.CodCausale2, STDStatoOfferta.Descrizione AS DescrizioneStatoOffertaEmissione, ");
            query.Append(@"PASProprieta.EsplosioneAutomaticaRAEE, STDParametriEsplosioneDistinta.* ");
            // Left joins keep the property row even when its warehouse causal, offer state or
            // explosion parameters have no match; the joined columns then come back null.
            query.Append(@"FROM PASProprieta LEFT JOIN MAGCausaliMagazzino ON PASProprieta.CodCausaleMag = MAGCausaliMagazzino.CodCausale ");
            // The IdStatoOfferta = 2 condition sits inside the join, so
            // DescrizioneStatoOffertaEmissione is filled only when the property's emission state
            // equals 2. Any other state leaves it null without dropping the row.
            query.Append(@"LEFT JOIN STDStatoOfferta ON PASProprieta.IdStatoOffertaEmissione = STDStatoOfferta.IdStatoOfferta AND STDStatoOfferta.IdStatoOfferta = 2 ");
            query.Append(@"LEFT JOIN STDParametriEsplosioneDistinta ON PASProprieta.CodProprieta = STDParametriEsplosioneDistinta.CodProprieta ");
            query.Append(@"WHERE PASProprieta.CodProprieta = @CodProprieta ");

            // Parameters must supply @CodProprieta; the two accounting lookups below read the
            // ProprietaPN and CausaleContabile values mapped here.
            ProprietaDocumentoAcquisto proprietaDocumento = DataDBFactory.DBCreate().ExecuteRead<ProprietaDocumentoAcquisto>(query.ToString(), Parameters);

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
