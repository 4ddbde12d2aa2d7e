/*
 * Builds a result holding a material's unit value together with its deposit record. It passes the
 * same parameter entity used for the unit-value calculation to
 * AlbeTorProduzione.GetValoreUnitarioMateriale, then loads the deposit named in the parameters
 * through AlbeTorCommon.GetDeposito.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Produzione
{
    public class ValorizzazioneMaterialeDepositoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected ValorizzazioneMaterialeDepositoResult mEntityInstance;
        protected ValoreUnitarioMaterialeParamEntity ValoreUnitarioMaterialeParamEntity;

        protected override System.Type GetEDIType(string ediName)
        {
            return typeof(ValorizzazioneMaterialeDepositoResult);
        }
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mEntityInstance = new ValorizzazioneMaterialeDepositoResult();

            // A direct cast: EDIParam must be a ValoreUnitarioMaterialeParamEntity or this throws
            // InvalidCastException.
            ValoreUnitarioMaterialeParamEntity = (ValoreUnitarioMaterialeParamEntity)this.EDIParam;
            // The child type, article, revision, valuation type, deposit and registration date are
            // forwarded unchanged; only ValoreUnitario is taken from the returned result.
            var result = AlbeTorProduzione.GetValoreUnitarioMateriale(this.AlbeTor, ValoreUnitarioMaterialeParamEntity.TipoFiglio, ValoreUnitarioMaterialeParamEntity.Articolo, ValoreUnitarioMaterialeParamEntity.IdRevisione,
                                                                         ValoreUnitarioMaterialeParamEntity.TipoValorizzazioneMateriale, ValoreUnitarioMaterialeParamEntity.Deposito, ValoreUnitarioMaterialeParamEntity.DataRegistrazione);

            mEntityInstance.ValoreUnitarioMateriale = result.ValoreUnitario;


            // The full deposit object is stored, not just its code, so callers get the deposit's
            // details along with the value.
            Common.Deposito depo = Common.AlbeTorCommon.GetDeposito(this.AlbeTor, ValoreUnitarioMaterialeParamEntity.Deposito);
            mEntityInstance.Deposito = depo;

            return mEntityInstance;
        }
    }
}
