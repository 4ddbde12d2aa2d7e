/*
 * Builds the entity data info list for CampoImportazioneLeads from STDCampiSchemiImportazioneFile,
 * keeping only the rows whose TipoFamiglia equals the @TipoFamiglia value in this.Parameters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
	public class CampoImportazioneLeadsDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			// The same type is returned whatever EDIName holds.
			return typeof(CampoImportazioneLeads);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
			return DataDBFactory.DBCreate().ExecuteRead<List<CampoImportazioneLeads>>("SELECT TipoFamiglia, Codice, Descrizione FROM STDCampiSchemiImportazioneFile WHERE TipoFamiglia = @TipoFamiglia", this.Parameters).ToArray();
		}
	}
}
