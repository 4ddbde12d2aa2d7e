/*
 * Returns every import-schema field in STDCampiSchemiImportazioneFile whose TipoFamiglia is 17, as
 * CampoImportazioneRiclassificazioneBilancio entries. Only the array form of creation is
 * overridden.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
	public class CampoImportazioneRiclassBilancioDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(CampoImportazioneRiclassificazioneBilancio);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
			// The family value is fixed in the SQL text and no parameters are passed, so the
			// result depends only on the table contents.
			return DataDBFactory.DBCreate().ExecuteRead<List<CampoImportazioneRiclassificazioneBilancio>>("SELECT TipoFamiglia, Codice, Descrizione FROM STDCampiSchemiImportazioneFile WHERE TipoFamiglia = 17").ToArray();
		}
	}
}
