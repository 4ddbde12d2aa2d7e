/*
 * Explodes a bill of materials for a document line, using the EsplosioneDistintaBaseParamEntity
 * held in EDIParam. The data layer first fills defaults on that entity, then runs the explosion
 * that matches TipoDistintaBase. The explosion outputs (finished-product value, link rows and
 * phase rows) are written back onto the same entity before RiempiResult turns it into an
 * EsplosioneDistintaBaseResult. That result is copied into a data-info subclass chosen by the
 * document family, the same mapping GetEDIType reports.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using Pellarex.Vendite;
using System;

namespace Pellarex.DistintaBase
{
    public class EsplosioneDistintaBaseDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Maps the document family to the data-info subclass that CreateEDI instantiates. A family
        /// outside the four cases returns null.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            EsplosioneDistintaBaseParamEntity iEDIParam = (EsplosioneDistintaBaseParamEntity)EDIParam;

            switch (iEDIParam.TipoFamigliaDocumento)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    return typeof(EsplosioneDistintaBaseEntityDataInfoVendita);
                case TipoFamigliaDocumento.CicloPassivo:
                    return typeof(EsplosioneDistintaBaseEntityDataInfoAcquisto);
                case TipoFamigliaDocumento.Magazzino:
                    return typeof(EsplosioneDistintaBaseEntityDataInfoMagazzino);
                case TipoFamigliaDocumento.Produzione:
                    return typeof(EsplosioneDistintaBaseEntityDataInfoProduzione);
            }

            return null;
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(EsplosioneDistintaBaseParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            EsplosioneDistintaBaseParamEntity iParamEntity = (EsplosioneDistintaBaseParamEntity)EDIParam;

            //Preparazione dati base per l'esplosione
            EsplosioneDistintaBaseDataLayer iEsplosioneDistintaBaseDataLayer = CreateDataLayer<EsplosioneDistintaBaseDataLayer>("EsplosioneDistintaBaseDataLayer");

            // This base instance is what gets returned when the document family matches none of
            // the switch cases below.
            EsplosioneDistintaBaseEntityDataInfo iEDIInstance = new EsplosioneDistintaBaseEntityDataInfo();

            EsplosioneDistintaBaseResult iEsplosioneDistintaBaseResult;

            // Starts as an empty result and is kept when TipoDistintaBase matches none of the
            // three explosion cases.
            ResultEntity iResult = new ResultEntity();

            // Defaults must be prepared on the parameter entity before any explosion reads it.
            iEsplosioneDistintaBaseDataLayer.PreparaDefaultEsplosioneDistintaBase(iParamEntity);

            switch (iParamEntity.TipoDistintaBase)
            {
                // A plain bill of materials and a cycle semi-finished item share the same
                // explosion, and only these two produce phase rows.
                case TipoDistintaBase.DistintaBase:
                case TipoDistintaBase.SemilavoratoCiclo:

                    iResult = iEsplosioneDistintaBaseDataLayer.EsplodiDistintaBase(iParamEntity);

                    break;
                case TipoDistintaBase.DistintaBaseKit:

                    iResult = iEsplosioneDistintaBaseDataLayer.EsplodiDistintaBaseKit(iParamEntity);

                    break;
                case TipoDistintaBase.DistintaBaseBundle:

                    iResult = iEsplosioneDistintaBaseDataLayer.EsplodiDistintaBaseBundle(iParamEntity);

                    break;
            }

            // The finished-product value is read from the result only when it was requested.
            if (iParamEntity.ValorizzaProdottoFinito)
            {
                iParamEntity.ValoreProdottoFinito = iResult.Data.Get<decimal>("ValoreProdottoFinito");
            }

            // The link rows are always copied, whatever the explosion type.
            iParamEntity.LegamiDistintaBase = iResult.Data.Get<TempTable>("RigheLegami");

            // Phase rows are read only for the two types whose explosion runs through
            // EsplodiDistintaBase.
            if (iParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || iParamEntity.TipoDistintaBase == TipoDistintaBase.SemilavoratoCiclo)
            {
                iParamEntity.FasiDistintaBase = iResult.Data.Get<TempTable>("RigheFasi");
            }

            // Runs after the value and the row tables have been placed on the parameter entity,
            // which is passed in whole.
            iEsplosioneDistintaBaseResult = iEsplosioneDistintaBaseDataLayer.RiempiResult(iParamEntity);

            switch (iParamEntity.TipoFamigliaDocumento)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    iEDIInstance = new EsplosioneDistintaBaseEntityDataInfoVendita();
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    iEDIInstance = new EsplosioneDistintaBaseEntityDataInfoAcquisto();
                    break;
                case TipoFamigliaDocumento.Magazzino:
                    iEDIInstance = new EsplosioneDistintaBaseEntityDataInfoMagazzino();
                    break;
                case TipoFamigliaDocumento.Produzione:
                    iEDIInstance = new EsplosioneDistintaBaseEntityDataInfoProduzione();
                    break;
            }

            // These fields are copied for every document family.
            iEDIInstance.IdRevisione = iEsplosioneDistintaBaseResult.IdRevisione;
            iEDIInstance.UnitaMisura = iEsplosioneDistintaBaseResult.UnitaMisura;
            iEDIInstance.Quantita = iEsplosioneDistintaBaseResult.Quantita;
            iEDIInstance.FattoreConversione = iEsplosioneDistintaBaseResult.FattoreConversione;
            iEDIInstance.ValoreProdottoFinito = iEsplosioneDistintaBaseResult.ValoreProdottoFinito;
            iEDIInstance.TrasformaArticoloInNota = iEsplosioneDistintaBaseResult.TrasformaArticoloInNota;
            iEDIInstance.RigheDocumentoResult = iEsplosioneDistintaBaseResult.RigheDocumentoResult;

            // Phase rows reach the result only for production documents.
            if (iParamEntity.TipoFamigliaDocumento == TipoFamigliaDocumento.Produzione)
            {
                iEDIInstance.RigheDocumentoFasiResult = iEsplosioneDistintaBaseResult.RigheFasiDocumentoResult;
            }

            return iEDIInstance;
        }
    }
}
