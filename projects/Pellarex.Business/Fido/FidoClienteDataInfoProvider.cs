/*
 * Supplies the FidoCliente entity for this provider: every requested name maps to that type, and
 * the entity is built from a query on STDFidoClienti filtered by idAnagrafica.
 */
using System;

using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Fido
{
	public class FidoClienteDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			switch (EDIName)
			{
				// Any name, null included, falls to default, so the result is always FidoCliente.
				default:
					return typeof(FidoCliente);
			}
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			// No generic parameter type is supplied, whatever the name.
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// The @idAnagrafica value must come from these parameters, since entityName is not
			// used.
			DataParameters par = Parameters;
			StringBuilder sb = new StringBuilder();
			
			sb.Append("SELECT idAnagrafica, DataUltAgg, MaxFido, MaxImportoOrdine, MaxImportoFattura, FidoBloccante, SiScopertoRate, SiEffettiScaduti, ");
			sb.Append("SiEffettiEmessi, SiEffettiDaEmettere, SiFattureDaRegistrare, SiDdtDaFatturare, SIDTTSoloSegueFattura, SiOrdiniDaEvadere, SiOrdiniSoloSegueFattura, ");
			sb.Append("SiEffettiIncassatiARischio, ImpScopertoRate, ImpEffettiScaduti, ImpEffettiEmessi, ImpEffettiDaEmettere, ImpFattureDaRegistrare, ImpDdtDaFatturare, ImpOrdiniDaEvadere, ");
			sb.Append("ImpEffettiIncassatiARischio, TotaleImportoScoperto ");
			sb.Append("FROM STDFidoClienti ");
			sb.Append("WHERE idAnagrafica = @idAnagrafica ");

			// A new database object is created on each call, and the query text and parameters are
			// passed to ExecuteRead typed as FidoCliente.
			return DataDBFactory.DBCreate().ExecuteRead<FidoCliente>(sb.ToString(), par);
		}
 	}
 }
