/*
 * Builds the analytic-accounting line to propose for an instalment by copying the analytic data of
 * the opening row of that due item. The CentriDiCosto flag chooses between the cost-centre data
 * layer and the job data layer. In either case, the analytic account description is filled in from
 * the analytic chart of accounts when that account is found.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Common
{
	/// <summary>	
	/// Classe per parametri di tipo RigaMovimentoAnaliticoCdcCom.
	/// </summary>
	public class RigaMovimentoAnaliticoCdcComDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RigaMovimentoAnaliticoCdcCom);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// All five parameters are unboxed directly, so each must be present with exactly this
			// type.
			bool CentriDiCosto = (bool)Parameters["CentriDiCosto"].Value;
			int IdScadenza = (int)Parameters["IdScadenza"].Value;
			int NrRata = (int)Parameters["NrRata"].Value;
			decimal ImportoDare = (decimal)Parameters["ImportoDare"].Value;
			decimal ImportoAvere = (decimal)Parameters["ImportoAvere"].Value;

			// When no opening row is found, this fresh instance is returned with none of its
			// fields set here.
			RigaMovimentoAnaliticoCdcCom result = new RigaMovimentoAnaliticoCdcCom();

			if (CentriDiCosto)
			{
				var rigaApertura = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer").GetInfoAnaliticaRigaApertura(IdScadenza, NrRata);
				if (rigaApertura != null)
				{
					// The cost-centre line carries the centre and sub-centre, and takes
					// ImportoDare as CostoVB and ImportoAvere as RicavoVB.
					var info = new RigaMovimentoAnaliticoCdcCom()
					{
						CausaleAnalitica = rigaApertura.CausaleAnalitica,
						ContoAnalitico = rigaApertura.ContoAnalitico,
						LineaBusiness = rigaApertura.CodUnitaBusiness,
						LineaProdotto = rigaApertura.CodLineaProdotto,
						CentroDiCosto = rigaApertura.CodiceCDC,
						Sottocentro = rigaApertura.CodSottoCdc,
						CostoVB = ImportoDare,
						RicavoVB = ImportoAvere,
					};
					info.IsValid = true;
					result = info;
					// The description is set only when the analytic account is valid; otherwise it
					// is left as is.
					var piano = AlbeTorCommon.GetPianoDeiContiAnalitico(AlbeTor, rigaApertura.ContoAnalitico);
					if (piano.IsValid)
					{
						result.DescrizioneContoAnalitico = piano.Descrizione;
					}
				}
			}
			else
			{
				var rigaApertura = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer").GetInfoAnaliticaRigaApertura(IdScadenza, NrRata);
				if (rigaApertura != null)
				{
					// The job line carries the job and sub-job instead, and the amounts are not
					// copied.
					var info = new RigaMovimentoAnaliticoCdcCom()
					{
						CausaleAnalitica = rigaApertura.CausaleAnalitica,
						ContoAnalitico = rigaApertura.ContoAnalitico,
						LineaBusiness = rigaApertura.CodUnitaBusiness,
						LineaProdotto = rigaApertura.CodLineaProdotto,
						Commessa = rigaApertura.CodCommessa,
						Sottocommessa = rigaApertura.CodSottoCommessa,
					};
					info.IsValid = true;
					result = info;
					var piano = AlbeTorCommon.GetPianoDeiContiAnalitico(AlbeTor, rigaApertura.ContoAnalitico);
					if (piano.IsValid)
					{
						result.DescrizioneContoAnalitico = piano.Descrizione;
					}
				}
			}

			return result;
		}
	}
}
