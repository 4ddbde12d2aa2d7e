using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Static helpers of the document commands. They have no server command: the server access
    /// and the document come from the ConfigHelper they are given.
    /// </summary>
    public static class CommandHelper
    {
        /// <summary>
        /// Reads the causal of param for its article as of its date (CausaleMagazzinoResult, as
        /// DocumentoOperativoManager.OnDataSlaveChanged.cs does). No causal found gives a null CausaleReference.
        /// </summary>
        public static CausaleCommand CreateCommand(CausaleManager._GetParam param, CausaleManager manager)
        {
            CausaleMagazzinoResult result = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(param.ConfigHelper.AlbeTor, param.Causale, param.Articolo, param.Data, param.DefaultTestaMovimento);
            CausaleCommand cmd = new CausaleCommand();
            if (result != null && result.CausaleMagazzino != null)
                cmd.CausaleReference = new CausaleReference(result.CausaleMagazzino);
            return cmd;
        }

        /// <summary>
        /// Bill-of-materials explosion of riga without a modal (AlbeTorAcquisti for the passive cycle,
        /// AlbeTorVendite otherwise, as the purchase and sales managers call them); each result row
        /// becomes a document row through the document's SetRigaDocumento. Each licence module of
        /// moduliGestionali is checked first (LicenseHelper): without one the explosion is refused
        /// before anything is read, so the caller's rows stay as they are. Of the rest only riga and
        /// configHelper are read: the explosion takes quantity from the row (the caller's quantita is
        /// that row's quantity), and the caller applies the causal itself.
        /// </summary>
        public static RigaCompDBList<RigaDocumentoOperativo> GetDettagliOrdineManagement(RigaDocumentoOperativo riga, EDIEnvironment ediEnvironment,
            CausaleReference causale, ConfigHelper configHelper, object valoriDefault, decimal quantita, bool gestConsegnaCliente,
            bool parametro1, bool parametro2, bool parametro3, bool parametro4, object parametro5,
            object informazioneProvvigioneParam, object informazioneScontistica, ModuliGestionali[] moduliGestionali = null)
        {
            foreach (ModuliGestionali modulo in moduliGestionali ?? new ModuliGestionali[0])
                if (!LicenseHelper.IsEnabled(modulo))
                    throw new Exception("Modulo " + modulo + " non abilitato.");

            DocumentoOperativoEntity entity = configHelper.Documento;
            IEnumerable<RigaDocumentoOperativoResult> righeResult;
            if (entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                EsplosioneDistintaBaseEntityDataInfoAcquisto esplosione = AlbeTorAcquisti.GetEsplosioneDistintaBase(configHelper.AlbeTor, entity, riga, entity.GeneraParametriEsplosioneDistinta(riga), TipoValorizzazioneProdottoFinitoSemilavoratiReport.UtilizzaValoreProdottoFinito, entity.CodiceProprieta);
                righeResult = esplosione != null ? esplosione.RigheDocumentoResult.Cast<RigaDocumentoOperativoResult>() : Enumerable.Empty<RigaDocumentoOperativoResult>();
            }
            else
            {
                EsplosioneDistintaBaseEntityDataInfoVendita esplosione = AlbeTorVendite.GetEsplosioneDistintaBase(configHelper.AlbeTor, entity, riga, entity.GeneraParametriEsplosioneDistinta(riga), TipoValorizzazioneProdottoFinitoSemilavoratiReport.UtilizzaValoreProdottoFinito, entity.CodiceProprieta);
                righeResult = esplosione != null ? esplosione.RigheDocumentoResult.Cast<RigaDocumentoOperativoResult>() : Enumerable.Empty<RigaDocumentoOperativoResult>();
            }

            RigaCompDBList<RigaDocumentoOperativo> righe = new RigaCompDBList<RigaDocumentoOperativo>();
            foreach (RigaDocumentoOperativoResult rigaResult in righeResult)
            {
                RigaDocumentoOperativo nuovaRiga = new RigaDocumentoOperativo();
                entity.SetRigaDocumento(nuovaRiga, rigaResult);
                righe.Add(nuovaRiga);
            }
            return righe;
        }
    }
}
