/*
 * Adds to the base formulas the company's general conditions text and the logo path from server
 * settings, for the self-invoice report layout.
 */
using System;
using System.IO;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Class FincatoAutofatturaEngine.
	/// </summary>
	public class FincatoAutofatturaEngine : Pellarex.EstroAF.Engines.ReportEngineBase
	{
		#region COSTRUTTORI

		protected FincatoAutofatturaEngine(String itemName) : base(itemName)
		{
		}
		#endregion
		
		#region METODI : OVERRIDE
		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();
			
			// Company parameters are read on every call to GetFormulas.
			ParametriAzienda param = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			parameters.Add(new DataParameter("CondizioniGenerali", DataType.String, param.CondizioniGenerali));
			
			// The path comes from ServerSettings.LogoPath alone, since nothing else is combined
			// with it.
			parameters.Add(new DataParameter("PercorsoLogo", DataType.String, Path.Combine(ServerSettings.LogoPath)));
			return parameters;
		}
		
		#endregion
	}
}
