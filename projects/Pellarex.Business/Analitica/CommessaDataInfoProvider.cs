/*
 * Loads one job record (Commessa) through a single parameterized query keyed on @CodCommessa,
 * whose value comes from the base class Parameters. Left joins add the client's business unit and
 * the job's default sub-job code and description. Because the joins are left joins, a job with no
 * client or no default sub-job still comes back, with those columns empty.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
	public class CommessaDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// The entity type is always Commessa, whatever name is passed.
		/// </summary>
		protected override Type GetEDIType( string EDIName )
		{
			return(typeof(Commessa));
		}


        protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			DataDB db=DataDBFactory.DBCreate();
			
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT C.CodCommessa, C.Descrizione, C.DescrizioneEstesa, C.InizioValidita, C.FineValidita, ");
            sb.Append("                                C.IdCliente, MC.CodSottocommessa AS CodSottoCommessaDefault,");
            sb.Append("								DescrizioneSottoCommessaDefault = SC.Descrizione,");
            sb.Append("                                C.Chiusa, AC.CodUnitaBusiness AS UnitaBusinessCliente, TipoRiparto, ResponsabileComm ");
            sb.Append("                         FROM ANACommesse C");
            sb.Append("                                LEFT JOIN STDAnagraficaClienti AC ON (C.IdCliente = AC.IdAnagrafica)");
            // Only matrix rows flagged [Default] = 1 are joined. If more than one row carries that
            // flag, the job row appears once for each match.
            sb.Append("                                LEFT JOIN ANAMatriceCommesse MC ON (C.CodCommessa = MC.CodCommessa AND MC.[Default] = 1)");
            sb.Append("								LEFT JOIN ANASottoCommesse SC ON SC.CodSottocommessa = MC.CodSottocommessa");
            sb.Append("                         WHERE C.CodCommessa = @CodCommessa ");

			return db.ExecuteRead<Commessa>(sb.ToString(), Parameters);
		}
	}//fine class CommessaDataInfoProvider
}//fine namespace
