/*
 * Prepares a sales document for printing. Read fills the shared entity with fixed status filters
 * and the company's language-print flag. GetFormulas adds report formulas that depend on the
 * report file name and the document type. GetReportFilePath picks a language-specific .rpt when
 * one exists. The Entity property casts the base mEntity with as, so these methods need base.Read
 * to have stored a FincatoDocumentiVenditaEntity first; otherwise Entity is null.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Tabelle;
using Pellarex;
using Pellarex.EstroAF.Engines;
using System.IO;

namespace Pellarex.Vendite
{
	public class FincatoDocumentoVenditaEngine : FincatoDocumentoOperativoEngine
	{
		protected FincatoDocumentoVenditaEngine(string itemName) : base(itemName)
		{
		}

		#region Protected Properties

		protected FincatoDocumentiVenditaEntity Entity => mEntity as FincatoDocumentiVenditaEntity;

		#endregion Protected Properties

		#region Protected Methods

		protected override DataParameters GetFormulas()
		{
			DataParameters li_Result = base.GetFormulas();
			// ToUpper makes the file-name comparison case-insensitive. Only this report gets the
			// user name and the agent flag computed by UtenteNoAgenti.
			if (Entity.RptFileName.ToUpper() == "DOCUMENTIEMESSI.RPT")
			{
				li_Result.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
				li_Result.Add(new DataParameter("UtenteNoAgenti", DataType.Boolean, UtenteNoAgenti()));
			}
			// Path.Combine with a single argument returns LogoPath unchanged.
			li_Result.Add(new DataParameter("PercorsoLogo", DataType.String, System.IO.Path.Combine(ServerSettings.LogoPath)));
			// Supplier orders return early with the company city, so they never reach the
			// CastellettoIva step below.
			if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
			{
				ParametriAzienda lpa_Parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
				li_Result.Add(new DataParameter("CittaDitta", DataType.String, lpa_Parametri.Citta));
				return li_Result;
			}
			// Every other type except the two receipt kinds gets CastellettoIva forced to false.
			// Receipts get no CastellettoIva value from this method.
			if (Entity.TipoDocumento != TipologiaDocumento.CorrispettivoScontrino && Entity.TipoDocumento != TipologiaDocumento.CorrispettivoCorrispettivoFiscale)
			{
				li_Result.Add(new DataParameter("CastellettoIva", DataType.Boolean, false));
			}
			return li_Result;
		}

		protected override string GetReportFilePath(ReportSource reportSource)
		{
			string path = base.GetReportFilePath(reportSource);
			// For example, a base path of Fattura.rpt with Lingua "en" becomes Fattura-EN.rpt in
			// the same folder. If that file is missing, the base name is rebuilt, so the plain
			// report is used. An empty or "IT" language keeps the base path untouched.
			if (Entity.AbilitaPelderoInLingua && !string.IsNullOrEmpty(Entity.Lingua) && Entity.Lingua.ToUpper() != "IT")
			{
				var newFileName = Path.GetFileNameWithoutExtension(path) + "-" + Entity.Lingua.ToUpper();
				path = Path.GetDirectoryName(path) + @"\" + newFileName + ".rpt";

				if (!File.Exists(path))
				{
					var itFileName = Path.GetFileNameWithoutExtension(base.GetReportFilePath(reportSource));

					path = Path.GetDirectoryName(base.GetReportFilePath(reportSource)) + @"\" + itFileName + ".rpt";
				}
			}
			return path;
		}

		/// <summary>
		/// AbilitaPelderoInLingua changes only when the company sales parameters are valid.
		/// Otherwise it keeps the value left by base.Read.
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			// After the base read, each of these five status filters is set to 2, whatever
			// base.Read loaded.
			Entity.StatoChiusura = 2;
			Entity.StatoEmissione = 2;
			Entity.StatoInvio = 2;
			Entity.StatoRegistrazione = 2;
			Entity.StatoStampa = 2;
			Entity.TipoFamiglia = TipoFamigliaDocumento.Fatture_DDT_Corrispettivi;

			ParametriAziendaVendite parametriAzienda = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			if (parametriAzienda.IsValid)
			{
				Entity.AbilitaPelderoInLingua = parametriAzienda.PelderoInLingua;
			}

			return Entity;
		}

		protected override AbstractReportEntity ReadFromTemplate(string templateName)
		{
			return base.ReadFromTemplate(templateName);
		}

		/// <summary>
		/// Counts the rows in ATTUtentiAgentiTesta for the current login, and returns true only
		/// when that count is zero.
		/// </summary>
		private bool UtenteNoAgenti()
		{
			DataDB ldtb_DB = DataDBFactory.DBCreate();
			string lstr_Select = "SELECT COUNT(*) FROM ATTUtentiAgentiTesta WHERE UtenteLogin = @Utente";
			DataParameters ldtpa_Param = new DataParameters();
			ldtpa_Param.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
			int uteinautotorizzato = ldtb_DB.ExecuteScalar<int>(lstr_Select, ldtpa_Param);
			return uteinautotorizzato == 0;
		}

		#endregion Protected Methods
	}
}
