/*
 * Builds a DatiIntrastat entity in one of three ways: empty when no parameters are given, read
 * from an existing header through IntrastatDataLayer, or, when EDIParam is set, read or freshly
 * generated from a ParametriGenerazioneIntrastat.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Intrastat
{
	public class IntrastatDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override System.Type GetEDIType(string EDIName)
		{
			return typeof(DatiIntrastat);
		}
		protected override System.Type GetGenericParameterType(string ediName)
		{
			return null;
		}
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			if (EDIParam == null)
			{

				IntrastatDataLayer obj = CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");

				TestaIntrastat Testa = null;

				if (Parameters.Count == 0)
				{
                    // Parameters List is empty, and so we assume is a new Empty EntityDataInfo...
				    return new DatiIntrastat();
				}

				// An explicit IdIntrastat takes precedence; otherwise the header is looked up by
				// document type and document id, so both of those must be present.
				if (Parameters.Contains("IdIntrastat"))
				{
					int ID = (int)Parameters["IdIntrastat"].Value;

					Testa = obj.Read(ID);


				}
				else
				{
					Pellarex.Enum.TipologiaDocumento tipo = (Pellarex.Enum.TipologiaDocumento)Parameters["TipoDocumento"].Value;
					int ID = (int)Parameters["IdDocumento"].Value;

					Testa = obj.Read(tipo, ID);
				}

				return new Pellarex.Intrastat.DatiIntrastat(Testa);
			}
			else
			{
				Pellarex.Intrastat.ParametriGenerazioneIntrastat obj = (EDIParam as Pellarex.Intrastat.ParametriGenerazioneIntrastat);

				Pellarex.Intrastat.IntrastatDataLayer DataObj = CreateDataLayer<Pellarex.Intrastat.IntrastatDataLayer>("IntrastatDataLayer");

				TestaIntrastat Testa;

				// In browsing mode the stored header for the document is read; otherwise
				// GeneraIntrastat builds the header from the generation parameters.
				if (obj.OnlyBrowsing)
				{
					Testa = DataObj.Read(obj.TipoDocumento, obj.IdDocumento);
				}
				else
				{
					Testa = DataObj.GeneraIntrastat(obj);
				}

				return new Pellarex.Intrastat.DatiIntrastat(Testa);
			}
		}
	}
}
