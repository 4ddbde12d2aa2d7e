/*
 * Computes the unit value of a bill-of-materials child row for the costing table. Finished
 * products and semi-finished items are valued through the bill-of-materials data layer with
 * production explosion parameters. Raw materials are valued by article and deposit. Work centres
 * take the unit value from the product cost record. The valuation type Nessuno yields 0 for the
 * three material kinds.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Produzione
{
    public class ValoreUnitarioMaterialeDataInfoProvider : EntityDataInfoProviderBase
    {
        protected ValoreUnitarioMaterialeResult mEntityInstance;
        /// <summary>
        /// Parameters read from EDIParam in CreateEDI; the fill method reads all its inputs from
        /// here.
        /// </summary>
        protected ValoreUnitarioMaterialeParamEntity ValoreUnitarioMaterialeParamEntity;

        protected override System.Type GetEDIType(string ediName)
        {
            return typeof(ValoreUnitarioMaterialeResult);
        }
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mEntityInstance = new ValoreUnitarioMaterialeResult();

            // A direct cast, so an EDIParam of another type throws InvalidCastException instead of
            // giving null.
            ValoreUnitarioMaterialeParamEntity = (ValoreUnitarioMaterialeParamEntity)this.EDIParam;
            FillValoreUnitarioMaterialeResult();
            return mEntityInstance;
        }

        /// <summary>
        /// Questa funzione permette di riemopire il valore unitario del materiale per la tabella di costing per quanto riguarda la distinta base e il centro di lavoro
        /// </summary>
        private void FillValoreUnitarioMaterialeResult()
        {
            // Any TipoFiglio value not listed in the cases leaves ValoreUnitario at the value of
            // the newly created result.
            switch (this.ValoreUnitarioMaterialeParamEntity.TipoFiglio)
            {
                case Enum.TipoRigaLegameDistintaBase.ProdottoFinito:
                case Enum.TipoRigaLegameDistintaBase.Semilavorato:
                case Enum.TipoRigaLegameDistintaBase.MateriaPrima:
                    if (ValoreUnitarioMaterialeParamEntity.TipoValorizzazioneMateriale != Enum.TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno)
                    {
                        var distintaBase = CreateDataLayer<Pellarex.DistintaBase.DistintaBaseDataLayer>("DistintaBaseDataLayer");

                        // The explosion parameters come from the ORDP document in the Produzione
                        // family. They are fetched for raw materials too, but only the
                        // semi-finished branch uses their validity-date and scrap-percentage
                        // flags.
                        Common.ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase = DistintaBase.AlbeTorDistintaBase.GetParametriEsplosioneDistintaBase(this.AlbeTor, "ORDP", Enum.TipoFamigliaDocumento.Produzione);
                        // Raw materials are valued by deposit. Finished and semi-finished items
                        // are valued through their revision, with the date and scrap options.
                        if (ValoreUnitarioMaterialeParamEntity.TipoFiglio == Enum.TipoRigaLegameDistintaBase.MateriaPrima)
                            mEntityInstance.ValoreUnitario = distintaBase.GetValoreMateriaPrima(ValoreUnitarioMaterialeParamEntity.Articolo, ValoreUnitarioMaterialeParamEntity.Deposito, ValoreUnitarioMaterialeParamEntity.DataRegistrazione, ValoreUnitarioMaterialeParamEntity.TipoValorizzazioneMateriale);
                        else
                            mEntityInstance.ValoreUnitario = distintaBase.GetValoreSemilavorato(ValoreUnitarioMaterialeParamEntity.Articolo, ValoreUnitarioMaterialeParamEntity.IdRevisione, ValoreUnitarioMaterialeParamEntity.DataRegistrazione, ValoreUnitarioMaterialeParamEntity.TipoValorizzazioneMateriale, parametriEsplosioneDistintaBase.ConsideraDateValidita, parametriEsplosioneDistintaBase.ConsideraPercentualiDiScarto, ValoreUnitarioMaterialeParamEntity.Deposito);
                    }
                    else
                        mEntityInstance.ValoreUnitario = 0;
                    break;
                case Enum.TipoRigaLegameDistintaBase.CentroLavoro:
                    // For a work centre the article is passed to the product-cost lookup, and its
                    // ValoreUnitario is copied as is.
                    Common.ProdottiCosti Bohm = Common.AlbeTorCommon.GetProdottiCosti(this.AlbeTor, ValoreUnitarioMaterialeParamEntity.Articolo);
                    mEntityInstance.ValoreUnitario = Bohm.ValoreUnitario;
                    break;
            }
        }
    }
}
