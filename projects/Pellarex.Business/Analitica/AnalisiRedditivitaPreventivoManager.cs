using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System.IO;
using System.Diagnostics;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
	public class AnalisiRedditivitaPreventivoManager : UIManagerBase
	{
		/// <summary>
		/// Created in OnInit. Refresh and the quote lookup in OnDataChanged both depend on it.
		/// </summary>
		protected DataViewCommand mServerCommand = null;

		// properties
		#region Override delle properties

		public new AnalisiRedditivitaPreventivoEntity Entity
		{ get { return (AnalisiRedditivitaPreventivoEntity)this.mEntity; } }

		public AnalisiRedditivitaPreventivoManager()
			: base()
		{
		}

		#endregion

		#region Codici

		public CodeControlDescriptor IdAnagrafica
		{ get; protected set; }
		public CodeControlDescriptor Preventivo
		{ get; protected set; }
		public CodeControlDescriptor CodCommessa
		{ get; protected set; }
		public CodeControlDescriptor CodSottoCommessa
		{ get; protected set; }

		#endregion

		#region OnInit
		/// <summary>
		/// Istanzia il command
		/// </summary>
		/// <remarks></remarks>
		public override void OnInit()
		{
			base.OnInit();

			//istanzio il command
			this.mServerCommand = this.CreateCommand<DataViewCommand>();

			CodCommessa.ViewName = "Commesse";
			CodSottoCommessa.ViewName = "SottoCommesse";

			CodSottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
			this.Preventivo.ViewName = "PreventiviPerCommessa";
			this.Preventivo.BrowserFilter = Preventivo_BrowserFilter;

			IdAnagrafica.ViewName = "AnagraficaClienti";

			IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

			IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
		}
		#endregion

		#region OnDataLoaded
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			//Passa il clientCommand all'entity per recuperarlo nel CartToPdf
			this.ClientCommand.CustomCommand("SetClientCommand", this.ClientCommand);
		}
		#endregion

		#region OnDataChanged
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			//ridisegna il grafico quando cambia qualche proprieà che comporta la modifica del grafico
			switch (e.Property)
			{
				case "ChartProvideDataByColumns":
					this.ClientCommand.CustomCommand("ChangeChart", this.ClientCommand);
					break;
				case "IdPreventivo":
					// Choosing a quote fills the job from that quote and locks the job code. This
					// also narrows the sub-job lookup through Entity.Commessa. Clearing the quote
					// (0) empties the job and unlocks it again.
					if (Entity.IdPreventivo != 0)
					{
						var commessa = AlbeTorAnalitica.GetPreventivo(this.mServerCommand.AlbeTor, this.Entity.IdPreventivo);
						Entity.Commessa = commessa.CodCommessa;
						this.CodCommessa.IsReadOnly = true;
					}
					else
					{
						this.Entity.Commessa = string.Empty;
						this.CodCommessa.IsReadOnly = false;
					}
					break;
			}
		}
		#endregion

		#region Eventi di Azione

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			switch (action)
			{
				//esegue l'azione solo se l'esportazione è andata a buon fine
				case "ExportXLS":
				case "ExportPDF":
					// A non-empty PercorsoFile is the only sign that OnAction accepted a path
					// through ControlloFile. A cancelled dialog or a file in use leaves it empty,
					// so nothing is shown or opened. It is cleared after use so the next action
					// does not pick it up again. Process.Start opens the file with the application
					// associated with its extension.
					if (!string.IsNullOrWhiteSpace(this.Entity.PercorsoFile))
					{
						//rilascia il risultato
						this.ClientCommand.ShowUserMessage(new TextItem("Esportazione avvenuta con successo.", -1));

						//lancia direttamente il file
						Process.Start(this.Entity.PercorsoFile);

						//svuota la variabile globale del file
						this.Entity.PercorsoFile = string.Empty;
					}
					break;
				//esegue l'azione solo se il salvataggio è andato a buon fine
				case "SaveLayout":
					if (!string.IsNullOrWhiteSpace(this.Entity.PercorsoFile))
					{
						//rilascia il risultato
						this.ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo.", -1));

						//svuota la variabile globale del file
						this.Entity.PercorsoFile = string.Empty;
					}
					break;
			}
		}

		/// <summary>
		/// Never returns messages, so no action is blocked here.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			MessageList messageList = new MessageList();

			switch (action)
			{
				case "Refresh":
					break;
			}

			return messageList;
		}

		/// <summary>
		/// Export and layout saving stay disabled while there is no pivot data or it has zero rows.
		/// Every other action follows the base rules.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			// le azioni di export e di salvataggio layout devono ess
			if (action == "ExportXLS" || action == "ExportPDF" || action == "SaveLayout")
			{

				// non devono essere abilitate se il pivot non esiste o non ha righe
				if (this.Entity.DatiPivot == null || this.Entity.DatiPivot.Rows.Count == 0)
					return false;
				else
					return true;
			}

			return base.OnAllowAction(action);
		}

		//gestisce le azioni della toolbar
		protected override void OnAction(string action)
		{
			var result = string.Empty;
			SelezioneFileAnalisiRedditivitaParamEntity paramEntity = null;

			switch (action)
			{
				case "Refresh":

					// Cleared before the server reload so the chart is rebuilt from the refreshed
					// data.
					this.Entity.ChartBindingList = null;
					this.mServerCommand.ExecuteAction("Refresh", this.Entity);

					break;
				case "ExportXLS":

					//istanzia l'entity per l'esportazione
					paramEntity = new SelezioneFileAnalisiRedditivitaParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Xls, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);

					//apre il modale
					result = this.ClientCommand.ShowModal<string>("SelezioneFileAnalisiRedditivita", null, null, paramEntity, false);

					// effettua il controllo sul path
					this.ControlloFile(result);

					break;
				case "ExportPDF":

					//istanzia l'entity per l'esportazione
					paramEntity = new SelezioneFileAnalisiRedditivitaParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Pdf, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);

					//apre il modale
					result = this.ClientCommand.ShowModal<string>("SelezioneFileAnalisiRedditivita", null, null, paramEntity, false);

					// effettua il controllo sul path
					this.ControlloFile(result);

					break;
				case "SaveLayout":

					// richiama il metodo che apre la modale per il salvataggio del layout
					this.ApriModaleSalvataggioLayout();

					break;
				case "LoadLayout":

					//apre la modale per il caricamento del layout
					this.ApriModaleCaricamentoLayout();

					break;
				case "LoadLayoutFile":

					//istanzia l'entity per l'esportazione
					paramEntity = new SelezioneFileAnalisiRedditivitaParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.PIVOTGRID, TipoOperazioneEsportazioneAnalisiDinamiche.Caricamento);

					//apre il modale
					result = this.ClientCommand.ShowModal<string>("SelezioneFileAnalisiRedditivita", null, null, paramEntity, false);

					//se il risultato non è null
					if (result != null)
					{
						//corregge il valore assegnando una stringa.empty se null altrimenti il risultato
						var path = result ?? string.Empty;

						//se la stringa non è empty
						if (!string.IsNullOrWhiteSpace(path))
							//assegna il risultato alla variabile
							this.Entity.PercorsoFile = path;
					}

					break;
			}

		}
		#endregion

		#region Eventi del Form

		private void IdAnagrafica_BrowserFilter(BrowserFilterArg BrowserFilter)
		{
			if (this.Entity.AbilitaGestioneDateValidita)
			{
				// The pattern ORs the two parameters by name, so the DataParameter names below
				// must stay "FineValidita" and "FineValiditaNulla". The result is customers whose
				// validity ends after the application date or has no end date.
				BrowserFilter.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";

				DataParameter fineValiditaParam1 = new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", Pellarex.EstroAF.DataType.Date, Pellarex.EstroAF.Operator.Greater, UserContext.Current.DataApplicazione);
				DataParameter fineValiditaParam2 = new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", Pellarex.EstroAF.DataType.Date, Pellarex.EstroAF.Operator.Equal, null);

				BrowserFilter.Filters.Add(fineValiditaParam1);
				BrowserFilter.Filters.Add(fineValiditaParam2);
			}
		}

		private void Preventivo_BrowserFilter(BrowserFilterArg browsfilt)
		{
			// Only quotes whose progress state is Commessa and that have GeneraAnalitica set are
			// offered. When a customer is selected (IdAnagrafica not 0), the list is further
			// limited to that customer's quotes of type Cliente.
			DataParameter param = new DataParameter("Stato", "StatoAvanzamento", "ANAPreventiviCommessa", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.Equal, StatoAvanzamentoPreventivo.Confermato);
			browsfilt.Filters.Add(param);
			if (this.Entity.IdAnagrafica != 0)
			{
				DataParameter param2 = new DataParameter("TipoAnagrafica", "TipoAnagrafica", "ANAPreventiviCommessa", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.Equal, TipoAnagrafica.Cliente);
				browsfilt.Filters.Add(param2);
				DataParameter param3 = new DataParameter("IdAnagrafica", "IdAnagrafica", "ANAPreventiviCommessa", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.Equal, this.Entity.IdAnagrafica);
				browsfilt.Filters.Add(param3);
			}
			DataParameter param4 = new DataParameter("GeneraAnalitica", "GeneraAnalitica", "ANAPreventiviCommessa", Pellarex.EstroAF.DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true);
			browsfilt.Filters.Add(param4);
		}

		private void CodSottoCommessa_BrowserFilter(BrowserFilterArg BrowserFilter)
		{
			// Without a job the sub-job lookup is unfiltered.
			if (!string.IsNullOrWhiteSpace(Entity.Commessa))
			{
				DataParameter sottocommessediStep = new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.Equal, Entity.Commessa);
				BrowserFilter.Filters.Add(sottocommessediStep);
			}
		}

		#endregion

		#region metodi privati

		/// <summary>
		/// Apre la modale per il salvataggio del layout
		/// </summary>
		private void ApriModaleSalvataggioLayout()
		{
			//Imposta le properties dell'entity per la modale
			LayoutPivotParamEntity layout = new LayoutPivotParamEntity();
			// This name must match the one passed to the load modal in
			// ApriModaleCaricamentoLayout, otherwise layouts saved for this analysis are not
			// listed there.
			layout.ItemName = "AnalisiRedditivitaPreventivo";
			layout.LayoutXML = this.Entity.LayoutPivot;

			//apre la modale e recupera il messaggio essendoci della logica
			ResultEntity messageResult = this.ClientCommand.ShowModal<ResultEntity>("SaveLayoutPivot", null, null, layout, false);
			//se il messaggio non è null e ci sono messaggi
			if (messageResult != null && messageResult.HasMessages)
				//rilascia il messaggio
				this.ClientCommand.ShowUserMessage(new TextItem("Salvataggio Layout", -1), messageResult.MessageList);

			//il messaggio di avvenuto salvataggio non viene rilasciato da qui ma nell'evento onAfterCommand che chiama il form editor
		}

		/// <summary>
		/// Apre la modale per il caricamento del layout
		/// </summary>
		private void ApriModaleCaricamentoLayout()
		{
			//Imposta le properties dell'entity per la modale
			GenericParamEntity loadParam = new GenericParamEntity();

			//passa come parametro obbligatorio l'itemName per recuperare i layout dell'analisi mediante codice secco
			loadParam.Parameters.Add(new DataParameter("@itemName", Pellarex.EstroAF.DataType.String, "AnalisiRedditivitaPreventivo"));

			//apre la modale e recupera il messaggio essendoci della logica
			ResultEntity modalResult = this.ClientCommand.ShowModal<ResultEntity>("LoadLayoutPivot", null, null, loadParam, false);
			//se il layout non è null 
			if (modalResult != null)
				//associa il layout alla variabile globale
				this.Entity.LayoutPivot = modalResult.Data["Layout"].ToString();

			//il layout non viene caricato da qui ma nell'evento onAfterCommand che chiama il form editor
		}

		#endregion

		#region esegue il controllo del file esportato

		/// <summary>
		/// Controlla il file esportato che non sia in utilizzo
		/// </summary>
		/// <param name="result"></param>
		private void ControlloFile(string result)
		{
			// A null or blank path means the dialog was closed without a choice and leaves
			// PercorsoFile empty.
			this.Entity.PercorsoFile = string.Empty;
			if (result != null)
			{
				string path = result ?? string.Empty;
				if (!string.IsNullOrWhiteSpace(path))
				{
					if (IsFileinUse(path))
						this.ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, path));
					else
						//assegna il percorso del file alla variabile
						this.Entity.PercorsoFile = path;
				}
			}
		}

		protected virtual bool IsFileinUse(string path)
		{
			FileInfo fileInfo = new System.IO.FileInfo(path);
			FileStream fileStream = null;

			try
			{
				// An exclusive read-write open with FileShare.None fails while another process
				// holds the file, and that failure is how a locked target is detected. The stream
				// is closed at once in finally.
				fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			catch (IOException exc)
			{
				// Only an exact IOException counts as "in use". Subclasses such as
				// FileNotFoundException fall through and return false, so exporting to a file that
				// does not exist yet is allowed. Other exception types are not caught here and
				// reach the caller.
				if (exc.GetType() == typeof(IOException))
					return true;
			}
			finally
			{
				if (fileStream != null) fileStream.Close();
			}

			return false;
		}
		
		#endregion

	}
}
