/*
 * Loads the analytic-accounting popup: Read copies the cost-centre, job, analytic-account,
 * product-line and business-unit values and the visibility flags from a DatiAnaliticaParamEntity
 * onto the entity. It then adds company settings: validity-date management from the general
 * company parameters, and the product-line and business-unit flags from the analytics parameters.
 * Those two flags are set only when the analytics parameters are valid, otherwise the entity keeps
 * whatever base.Read gave them.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
	#region DatiAnaliticaEngine

	/// <summary>
	/// Engine della maschera di Dati Analitica
	/// </summary>
	public class DatiAnaliticaEngine : ModalEngineBase
	{
		#region Constructors

        protected DatiAnaliticaEngine(string itemName)
			: base(itemName)
		{
		}


		protected DatiAnaliticaEntity Entity
		{
			get { return mEntity as DatiAnaliticaEntity; }
		}

		#endregion

        #region Abstract Member

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The as-cast yields null for any other parameter type, so callers must pass a
            // DatiAnaliticaParamEntity.
            DatiAnaliticaParamEntity parametri = param as DatiAnaliticaParamEntity;
            
            Entity.TipoDocumento = parametri.TipoDocumento;
            Entity.AttivaDettagliAnaliticaCDC = parametri.AttivaDettagliAnaliticaCDC;
            Entity.CentroDiCosto = parametri.CentroDiCosto;
            Entity.Sottocentro = parametri.Sottocentro;
            Entity.Commessa = parametri.Commessa;
            Entity.SottoCommessa = parametri.SottoCommessa;
            Entity.ContoAnalitico = parametri.ContoAnalitico;
            Entity.ContoAnaliticoCdc = parametri.ContoAnaliticoCdc;
            Entity.LineaProdotto = parametri.LineaProdotto;
            Entity.UnitaBusiness = parametri.UnitaBusiness;
            Entity.VisualizzaDatiCommesse = parametri.VisualizzaDatiCommesse;
            Entity.VisualizzaDatiCdc = parametri.VisualizzaDatiCdc;

            // Read from the general company parameters regardless of the analytics parameters'
            // validity.
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            ParametriAziendaAnalitica parametriAzAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            if (parametriAzAnalitica.IsValid)
            {
                Entity.GestisciLineaProdotto = parametriAzAnalitica.GestisciLineaProdotto;
                Entity.GestisciUnitaBusiness = parametriAzAnalitica.GestisciUnitaBusiness;
            }

            return Entity;
        }
        #endregion

    }

	#endregion
}
