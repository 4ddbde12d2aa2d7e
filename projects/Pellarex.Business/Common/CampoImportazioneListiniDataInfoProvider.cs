/*
 * Returns every import-schema field in STDCampiSchemiImportazioneFile whose TipoFamiglia is 0, as
 * CampoImportazioneListini entries. Only the array form of creation is overridden.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
	public class CampoImportazioneListiniDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(CampoImportazioneListini);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
			// The family value is written into the SQL text and the query takes no parameters, so
			// Parameters is not consulted.
			return DataDBFactory.DBCreate().ExecuteRead<List<CampoImportazioneListini>>("SELECT TipoFamiglia, Codice, Descrizione FROM STDCampiSchemiImportazioneFile WHERE TipoFamiglia = 0").ToArray();
		}
	}
}
