/*
 * Builds a ClasseCollaudi entity from its header row in QLTClasseCollaudiTesta, then attaches its
 * detail rows and the acceptance warehouse object. CreateEDI reads the header first, reuses the
 * same Parameters for the row query returned by LeggiRighe, and finally resolves
 * DepositoAccettazione through AlbeTor.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class ClasseCollaudoDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(ClasseCollaudi);
		}
		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var ediParameters = Parameters;

			DataDB db = DataDBFactory.DBCreate();

			string query = @"SELECT IdClasseCollaudo, CodClasse, Descrizione, DepositoAccettazione 
                                FROM QLTClasseCollaudiTesta WHERE IdClasseCollaudo = @IdClasseCollaudo";
			ClasseCollaudi result = db.ExecuteRead<ClasseCollaudi>(query, this.Parameters);

			// Header and rows both bind @IdClasseCollaudo from the same Parameters, so they are
			// always read for the same class.
			result.RigheCicliCollaudo = db.ExecuteRead<List<RigaCicliCollaudoEDI>>(LeggiRighe(), this.Parameters);

			// This must follow the header read, because the warehouse code comes from
			// result.DepositoAccettazione.
			result.DepositoAccettazioneEDI = Common.AlbeTorCommon.GetDeposito(AlbeTor, result.DepositoAccettazione);

			return result;
		}

		private string LeggiRighe()
		{
			return @"SELECT IdClasseCollaudo, IdRiga, NrRiga, IdModuloFornitura, IdModuloCampione, ControlloIngresso, ControlloProduzione, CodCategoriaFasiCollaudo,
                            ControlloVersamento, ControlloReso
                     FROM QLTClasseCollaudiRighe WHERE IdClasseCollaudo = @IdClasseCollaudo";
		}
	}
}
