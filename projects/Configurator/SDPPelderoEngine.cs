/*
 * For each of the CR and DE report viewers, a Peldero folder holds one .txt list per product
 * report. Each line of a list names a custom report file with its description, default flag, data
 * source, item and group. Reading parses every list into TXTRows and keeps a line only when the
 * ReportDefault record for its item uses that folder's viewer. CheckUpdate rejects rows whose
 * original report is not one of the eleven handled names, and Update rewrites every list from
 * TXTRows, then saves the report files and the logo. The eleven names appear in CheckUpdate,
 * Update and ReadExistingTxtFiles, so a report added to one must be added to all three.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
	/// <summary>
	/// Keeps one .txt list per supported product report in each viewer's Peldero folder. It also
	/// saves the custom report files the lists name, and the logo.
	/// </summary>
	public class SDPPelderoEngine : SDPCommonEngineBase
	{

		public SDPPelderoEntity Entity
		{
			get { return (SDPPelderoEntity)mBusinessEntity; }
		}

		protected SDPPelderoEngine(string mItemName) 
			: base(mItemName)
		{
		}

		#region EngineBase overrides

		protected override AbstractCardEntity Read()
		{
			SDPPelderoEntity entity = new SDPPelderoEntity();
			entity.Init("SDPPeldero", "Item");
			entity.State = EntityState.Added;
			entity.EntityState = CardEntityState.Added;
			return entity;
		}

		/// <summary>
		/// LogoFile starts empty, so SaveLogo writes nothing unless a logo is chosen after loading.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			SDPPelderoEntity entity = new SDPPelderoEntity();
			entity.Item = Convert.ToString(pkValue);
			entity.Init("SDPPeldero", "Item");
			entity.State = EntityState.Detached;
			entity.LogoFile = string.Empty;

			ReadExistingTxtFiles(entity);

			return entity;
		}

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);
			// Each distinct OriginalRptFile is lowercased and has ".rpt" removed, so
			// "PackingList.rpt" becomes "packinglist" and can be compared with the lowercased
			// valid names.
			List<string> reportUsatiListaTxt = Entity.TXTRows.GroupBy(a => a.OriginalRptFile).Select(a => a.Key.ToLower().Replace(".rpt", "")).ToList();
			List<string> lstPelderoReportValidi = new List<string>()
			{
			"DocumentiEmessi"
			,"DocumentiRicevuti"
			,"ProformaPercipienti"
			,"SchedaTrasporto"
			,"AutoFatture"
			,"Interventi"
			,"Ticket"
			,"DocumentiEmessiProvvisori"
			,"PackingList"
			,"DocumentiAnticipati"
			,"LetteraDiSollecito"
			}.Select(a => a.ToLower()).ToList();

			// Except keeps the distinct names that are not in the valid list. Rows read from disk
			// always pass, because ReadTxtFile names them after a valid list plus ".rpt".
			IEnumerable<string> reportUsatiListaTxtGestitiPeldero = reportUsatiListaTxt.Except(lstPelderoReportValidi);

			if (reportUsatiListaTxtGestitiPeldero.Any())
			{
				for (var index = 0; index < reportUsatiListaTxtGestitiPeldero.Count(); index++)
				{
					string reportXf = reportUsatiListaTxtGestitiPeldero.ToList()[index];
					// The error quotes the file name in its original casing, taken from the first
					// row that matches while ignoring case.
					string reportXfNomeFile = Entity.TXTRows.First(a => a.OriginalRptFile.ToLower() == $"{reportXf}.rpt").OriginalRptFile;
					messageList.Add(new MessageItem("Personalizzazione Peldero non gestisce il report file di prodotto '{0}'", -1, MessageType.Error, reportXfNomeFile));
				}
			}

		}

		#region Persistence methods

		protected override void Update(DataDB db)
		{

			List<string> lstPelderoReportValidi = new List<string>()
			{
			"DocumentiEmessi"
			,"DocumentiRicevuti"
			,"ProformaPercipienti"
			,"SchedaTrasporto"
			,"AutoFatture"
			,"Interventi"
			,"Ticket"
			,"DocumentiEmessiProvvisori"
			,"PackingList"
			,"DocumentiAnticipati"
			,"LetteraDiSollecito"
			};

			foreach (ReportViewerType reportViewerType in new[] { ReportViewerType.CR, ReportViewerType.DE })
			{
				string path = Path.Combine(GetReportsPath(reportViewerType), "Peldero");
				foreach (string nomeFile in lstPelderoReportValidi)
				{
					// The old list is deleted first because an empty list is not written, so a
					// report whose rows were all removed leaves no .txt behind.
					DeleteOldTxt(Path.Combine(path, nomeFile + ".txt"));
					string contenutoFile = ConcatTxtRows(GetReportList(nomeFile, reportViewerType));
					if (!string.IsNullOrWhiteSpace(contenutoFile))
					{
						WriteTxtFile(path, nomeFile, contenutoFile);
					}
				}
			}

			//Salva i report files
			SaveReportFiles();

			//---------------------------- RptUser

			string rptUserPath = Path.Combine(ExtensionPathHelper.ComposeExtensionTenantPath(UserContextCore.Current.IdTenant), "RptUser", "Logo");

			//---------------------------- Logo

			SaveLogo(rptUserPath);
		}

		private void DeleteOldTxt(string txtFilePath)
		{
			if (File.Exists(txtFilePath))
			{
				File.Delete(txtFilePath);
			}
		}

		private void SaveLogo(string logoFileFolder)
		{
			if (!string.IsNullOrWhiteSpace(Entity.LogoFile))
			{
				string pathFileLogoDestinazione = Path.Combine(logoFileFolder, Path.GetFileName(Entity.LogoFile));

				// Nothing is written when LogoFile already is that destination, compared without
				// case, as when the logo was picked from that folder itself.
				if (pathFileLogoDestinazione.ToLower() != Entity.LogoFile.ToLower())
				{
					SetupHelper.FolderCreate(logoFileFolder);
					// Without a buffer nothing is written. An existing file with the same name is
					// deleted before the bytes are written.
					if (Entity.LogoFileBuffer != null)
					{
						if (File.Exists(pathFileLogoDestinazione))
						{
							File.Delete(pathFileLogoDestinazione);
						}
						SerializeHelper.BinaryToFile(Entity.LogoFileBuffer.Bytes, pathFileLogoDestinazione);
					}
				}
			}
		}

		private void SaveReportFiles()
		{
			foreach (SDPTxtFileRow sdpTxtFileRow in Entity.TXTRows)
			{
				// Each row's report file goes into its own viewer's Peldero folder, named by
				// NomeFileRPT.
				string reportPath = Path.Combine(GetReportsPath(sdpTxtFileRow.ViewerType), "Peldero", sdpTxtFileRow.NomeFileRPT);
				SaveReportFile(sdpTxtFileRow.File, sdpTxtFileRow.FileBuffer, "Peldero", reportPath, sdpTxtFileRow.ViewerType);
			}
		}

		private void WriteTxtFile(string rptUserPath, string nomeFile, string contenutoFile)
		{
			SetupHelper.FolderCreate(rptUserPath);
			File.WriteAllText(Path.Combine(rptUserPath, nomeFile + ".txt"), contenutoFile);
		}

		/// <summary>
		/// Keeps the rows of the given viewer whose OriginalRptFile equals itemName plus ".rpt",
		/// ignoring case.
		/// </summary>
		private List<SDPTxtFileRow> GetReportList(string itemName, ReportViewerType viewerType)
		{
			return new ObservableList<SDPTxtFileRow>(Entity.TXTRows).Where(a => a.ViewerType == viewerType && a.OriginalRptFile.ToLower() == $"{itemName}.rpt".ToLower()).ToList();
		}

		private string ConcatTxtRows(List<SDPTxtFileRow> rows)
		{
			StringBuilder sb = new StringBuilder();
			foreach (SDPTxtFileRow sdpTxtFileRow in rows)
			{
				// Each line has six ';'-separated fields in the order ReadTxtFile splits them:
				// file, description, "default" when Predefinito, data source, item and group, with
				// "Tutti" written as empty. For example, A.rpt, Fatture, default, no source, item
				// X, group Tutti gives "A.rpt;Fatture;default;;X;", which reads back as the same
				// row.
				sb.AppendLine($"{sdpTxtFileRow.NomeFileRPT};{(!string.IsNullOrWhiteSpace(sdpTxtFileRow.Descrizione) ? sdpTxtFileRow.Descrizione : string.Empty)};{(sdpTxtFileRow.Predefinito ? "default" : string.Empty)};{(!string.IsNullOrWhiteSpace(sdpTxtFileRow.DBSource) ? sdpTxtFileRow.DBSource : string.Empty)};{sdpTxtFileRow.ItemName};{(sdpTxtFileRow.Gruppo != "Tutti" ? sdpTxtFileRow.Gruppo : string.Empty)}");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads the eleven lists from each viewer's Peldero folder, CR first, then DE; a missing
		/// file adds no rows.
		/// </summary>
		private void ReadExistingTxtFiles(SDPPelderoEntity entity)
		{
			foreach (ReportViewerType reportViewerType in new[] { ReportViewerType.CR, ReportViewerType.DE })
			{
				string rptPelderoPath = Path.Combine(GetReportsPath(reportViewerType), "Peldero");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "DocumentiEmessi");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "DocumentiRicevuti");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "ProformaPercipienti");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "SchedaTrasporto");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "AutoFatture");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "Interventi");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "Ticket");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "DocumentiEmessiProvvisori");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "PackingList");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "DocumentiAnticipati");
				ReadTxtFile(entity, reportViewerType, rptPelderoPath, "LetteraDiSollecito");
			}
		}

		private void ReadTxtFile(SDPPelderoEntity entity, ReportViewerType viewerType, string rptPelderoPath, string fileName)
		{
			string pathFile = Path.Combine(rptPelderoPath, fileName + ".txt");
			if (File.Exists(pathFile))
			{
				// fileName carries no extension, so this is the list name itself, and
				// OriginalRptFile becomes that name plus ".rpt".
				string originalReportName = Path.GetFileNameWithoutExtension(fileName);
				foreach (string riga in File.ReadAllLines(pathFile))
				{
					SDPTxtFileRow row = new SDPTxtFileRow();
					// Every line needs at least six fields; a shorter line throws
					// IndexOutOfRangeException at the first missing index.
					string[] campi = riga.Split(';');
					// The first field fills both File and NomeFileRPT.
					row.File = campi[0];
					row.NomeFileRPT = campi[0];
					row.Descrizione = campi[1];
					row.Predefinito = !string.IsNullOrWhiteSpace(campi[2]);
					row.DBSource = campi[3];
					row.ItemName = campi[4];
					row.Gruppo = string.IsNullOrWhiteSpace(campi[5]) ? "Tutti" : campi[5];

					// The ReportDefault record for the row's item decides its viewer, and a row
					// found in the other viewer's folder is dropped.
					ReportDefaultEDI rde = AlbeTor.GetEntityDataInfo<ReportDefaultEDI>("ReportDefault", new DataParameter("Item", DataType.String, row.ItemName));

					if (rde.ViewerType == viewerType)
					{
						row.ViewerType = rde.ViewerType;
						row.OriginalRptFile = originalReportName + ".rpt";
						row.State = EntityState.Detached;
						entity.TXTRows.Add(row);
					}

				}
			}
		}
		#endregion
		#endregion
	}
}
