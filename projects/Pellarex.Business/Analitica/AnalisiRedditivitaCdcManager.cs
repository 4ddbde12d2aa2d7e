using System;
using System.Diagnostics;
using System.IO;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Profitability analysis by cost centre: budget and month filters, a pivot with chart,
	/// Excel/PDF export, and saved layouts.
	/// </summary>
	public class AnalisiRedditivitaCdcManager : UIManagerBase
	{
		/// <summary>
		/// Server Command di base
		/// </summary>
		protected DataViewCommand mServerCommand;

		/// <summary>
		/// Entity di base
		/// </summary>
		public new AnalisiRedditivitaCdcEntity Entity
		{
		get { return (AnalisiRedditivitaCdcEntity)this.mEntity; }
		}
		
		public AnalisiRedditivitaCdcManager()
		{}

		/// <summary>
		/// Codice budget
		/// </summary>
		public CodeControlDescriptor CodBudget
		{ get; protected set; }
		/// <summary>
		/// Codice dei centri di costo
		/// </summary>
		public CodeControlDescriptor CodCdc
		{ get; protected set; }
		/// <summary>
		/// Codice dei sotto centri di costo
		/// </summary>
		public CodeControlDescriptor CodSottoCentro
		{ get; protected set; }
		/// <summary>
		/// Codice del conto analitico
		/// </summary>
		public CodeControlDescriptor CodConto
		{ get; protected set; }
		/// <summary>
		/// Mese
		/// </summary>
		public ControlDescriptor Mese
		{ get; protected set; }

		/// <summary>
		/// On Init	
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = CreateCommand<DataViewCommand>();

			//BROWSER
			this.CodBudget.ViewName = "BudgetCdc";
			this.CodCdc.ViewName = "CentriCosto";
			this.CodSottoCentro.ViewName = "SottoCentriDiCosto";
			this.CodSottoCentro.BrowserFilter = CodSottoCentro_BrowserFilter;
		}
				
		protected override void OnDataLoaded()
		{
			//devo passare la client command perche un memento lavora con la clientcommand
			base.OnDataLoaded();
			base.ClientCommand.CustomCommand("SetClientCommand", this.ClientCommand);
		}
		/// <summary>
		/// gestione cambio campi
		/// </summary>
		/// <param name="e">evento scatenante</param>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "CodBudget":
					BudgetCdc budget = AlbeTorAnalitica.GetBudgetCdc(this.mServerCommand.AlbeTor, Entity.CodBudget);
					if (budget != null)
					{
						// A monthly budget enables the month range from January to the application
						// month. The cast relies on the enum numbering matching month numbers,
						// e.g. April (4) becomes enum value 4. Other periodicities clear and lock
						// both months. An unknown budget leaves everything as it was.
						Entity.PeriodicitaBudget = budget.Periodicita;
						if (budget.Periodicita == PeriodicitaBudgetCdc.Mensile)
						{
							this.Mese.IsReadOnly = false;
							Entity.MeseDa = RicorrenzaAnnualeMese.Gennaio;
							Entity.MeseA = (RicorrenzaAnnualeMese)UserContext.Current.DataApplicazione.Month;
						}
						else
						{
							this.Mese.IsReadOnly = true;
							Entity.MeseDa = RicorrenzaAnnualeMese.Nessuno;
							Entity.MeseA = RicorrenzaAnnualeMese.Nessuno;
						}
					}
					break;
				case "ChartProvideDataByColumns":
					//per permettere lo swap dell'asse su PivotGrid Chart, bisogna invocare anche dal client un metodo di update, Entity.ChartProvider.UpdateSeries(), così facendosi riassegna la datasource in base all'asse configurato
					base.ClientCommand.CustomCommand("ChangeChart", this.ClientCommand);
					break;
			}
		}

		/// <summary>
		/// gestione Azioni post azione
		/// </summary>
		/// <param name="action">azione corrente</param>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			switch (action)
			{
				case "ExportXLS":
				case "ExportPDF":
					// PercorsoFile is set only when a free path was chosen. Empty means the export
					// did not take place, so no message is shown.
					if (string.IsNullOrWhiteSpace(Entity.PercorsoFile) == false)
					{
						base.ClientCommand.ShowUserMessage(new TextItem("Esportazione avvenuta con successo.", -1));
						// Opens the exported file with its associated program. The path is then
						// cleared so a later action does not open it again.
						Process.Start(Entity.PercorsoFile);
						Entity.PercorsoFile = string.Empty;
					}
					break;
				case "SaveLayout":
					if (string.IsNullOrWhiteSpace(Entity.PercorsoFile) == false)
					{
						base.ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo.", -1));
						Entity.PercorsoFile = string.Empty;
					}
					break;
			}
		}

		/// <summary>
		/// gestione azioni pre azione
		/// </summary>
		/// <param name="action">azione corrente</param>
		/// <returns>Gestione messaggi</returns>
		protected override MessageList OnBeforeAction(string action)
		{
			MessageList messages = new MessageList();
			return messages;
		}

		/// <summary>
		/// Questo metodo permette di scegliere se un'azione è abilitata o meno
		/// </summary>
		/// <param name="action">azione di base</param>
		/// <returns>Gestione testi</returns>
		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "ExportXLS":
				case "ExportPDF":
				case "SaveLayout":
					// Export and layout saving are allowed only when the pivot holds at least one
					// row.
					if (Entity.DatiPivot == null || Entity.DatiPivot.Rows.Count == 0)
						return false;
					else
						return true;
				default:
					return base.OnAllowAction(action);
			}
		}
		/// <summary>
		/// gestione azioni postazioni
		/// </summary>
		/// <param name="action">azione corrente</param>
		protected override void OnAction(string action)
		{
			string result = string.Empty;
			SelezioneFileAnalisiRedditivitaParamEntity param = null;
			switch (action)
			{
				case "Refresh":
					// The chart data is reset before the server reloads the pivot.
					Entity.ChartBindingList = null;
					mServerCommand.ExecuteAction("Refresh", Entity);
					break;
				case "ExportXLS":
					//Viene aperto un messagebox per richiedere all'utente la posizione dove salvare il documento
					param = new SelezioneFileAnalisiRedditivitaParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Xls, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
					result = base.ClientCommand.ShowModal<string>("SelezioneFileAnalisiRedditivita", null, null, param);
					// A null or blank choice leaves PercorsoFile empty, and a path in use is
					// refused with a message.
					ControlloFile(result);
					break;
				case "ExportPDF":
					param = new SelezioneFileAnalisiRedditivitaParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Pdf, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
					result = base.ClientCommand.ShowModal<string>("SelezioneFileAnalisiRedditivita", null, null, param);
					ControlloFile(result);
					break;
				case "SaveLayout":
					ApriModaleSalvataggioLayout();
					break;
				case "LoadLayout":
					ApriModaleCaricamentoLayout();
					break;
			}
		}

		/// <summary>
		/// Gestione eventi del browser
		/// </summary>
		/// <param name="arg">Paramentri passati dall'evento</param>
		private void CodSottoCentro_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.CodCdc))
			{
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CodCdc));
			}
		}

		/// <summary>
		/// Apre il modale di salvataggio layout
		/// </summary>
		private void ApriModaleSalvataggioLayout()
		{
			LayoutPivotParamEntity parameter = new LayoutPivotParamEntity();
			parameter.ItemName = "AnalisiRedditivitaCdc";
			parameter.LayoutXML = this.Entity.LayoutPivot;
			var result = base.ClientCommand.ShowModal<ResultEntity>("SaveLayoutPivot", null, null, parameter);
			// The modal result is shown only when it carries messages.
			if (result != null && result.HasMessages)
			{
				base.ClientCommand.ShowUserMessage(new TextItem("Salvataggio Layout", -1), result.MessageList);
			}
		}
		/// <summary>
		/// Apre il modale di caricamento layout
		/// </summary>
		private void ApriModaleCaricamentoLayout()
		{
			GenericParamEntity param = new GenericParamEntity();
			param.Parameters.Add(new DataParameter("@itemName", DataType.String, "AnalisiRedditivitaCdc"));
			var result = base.ClientCommand.ShowModal<ResultEntity>("LoadLayoutPivot", null, null, param);
			if (result != null)
			{
				// The loaded layout XML replaces the current pivot layout. A null result keeps the
				// current layout.
				this.Entity.LayoutPivot = result.Data["Layout"].ToString();
			}
		}

		/// <summary>
		/// Controlla il file di esportazione
		/// </summary>
		/// <param name="result">Risultato dell'esportazione</param>
		private void ControlloFile(string result)
		{
			if (result != null)
			{
				string path = result;
				if (!string.IsNullOrWhiteSpace(path))
				{
					if (IsFileinUse(path))
					{
						base.ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, path));
					}
					else
					{
						Entity.PercorsoFile = path;
					}
				}
			}
		}

		/// <summary>
		/// Restituisce true se il file è utilizzato da un altro processo
		/// </summary>
		/// <param name="path">path del file da controllare</param>
		/// <returns>true se il file è utilizzato</returns>
		protected virtual bool IsFileinUse(string path)
		{
			FileInfo file = new FileInfo(path);
			FileStream stream = null;

			try
			{
				// Probes with an exclusive read-write open. A missing file raises
				// FileNotFoundException, which fails the exact-type check, so a new file counts as
				// not in use. UnauthorizedAccessException is not an IOException and propagates to
				// the caller.
				stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch (IOException ex)
			{
				//the file is unavailable because it is:
				//still being written to
				//or being processed by another thread
				if (ex.GetType() == typeof(IOException))
					return true;
			}
			finally
			{
				// The probe handle is released at once, so the export can open the file
				// afterwards.
				if (stream != null)
					stream.Close();
			}

			//file is not locked
			return false;
		}
		
	}
}
