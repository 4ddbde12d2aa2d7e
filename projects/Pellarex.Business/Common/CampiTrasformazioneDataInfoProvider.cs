/*
 * Reads one transformation-field row from STDViewCampiTrasformazione, matched either by its id or
 * by the pair of field name and family.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class CampiTrasformazioneDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(CampiTrasformazione);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();
			// Because of the OR, @IdTrasformazione, @NomeCampo and @Famiglia are all referenced,
			// so all three must be in Parameters. A row qualifies when either condition matches.
			sb.Append("SELECT * FROM STDViewCampiTrasformazione WHERE IdTrasformazione = @IdTrasformazione OR (NomeCampo = @NomeCampo AND Famiglia = @Famiglia)");
			return DataDBFactory.DBCreate().ExecuteRead<CampiTrasformazione>(sb.ToString(), this.Parameters);
		}
	}
}
