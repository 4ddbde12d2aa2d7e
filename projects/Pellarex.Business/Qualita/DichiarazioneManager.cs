using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.EstroAF.Data;
using System.IO;
using System.Diagnostics;

/*
* :maxLineLen=600:
*/

namespace Pellarex.Qualita
{

	/// <summary>
	/// Ui Manager relativo al layout DichiarazioneManager
	/// </summary>
	public partial class DichiarazioneManager : UIManagerBase
	{

		/// <summary>
		/// Command per le operazioni da effettuare lato server
		/// </summary>
		protected ModalCommand mServerCommand;

		/// <summary>
		/// Descrittore del componente di edit delle RigheDichiarazione
		/// </summary>
		public GridControlDescriptor RigheDichiarazione { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit degli Allegati
		/// </summary>
		public ListViewControlDescriptor Allegati { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit dell'Info
		/// </summary>
		public TextControlDescriptor Info { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit del Punteggio
		/// </summary>
		public NumericControlDescriptor Punteggio { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit della Risposta
		/// </summary>
		public CodeControlDescriptor Risposta { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit della Misura
		/// </summary>
		public NumericControlDescriptor Misura { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit della MisuraAZero
		/// </summary>
		public ControlDescriptor MisuraAZero { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit del Dettaglio
		/// </summary>
		public CodeControlDescriptor Dettaglio { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit dell'Esito
		/// </summary>
		public ComboControlDescriptor EsitoCombo { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit del Semaforo CampioneCorrente
		/// </summary>
		public ComboControlDescriptor SemaforoCampioneCorrente { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit della Documentazione
		/// </summary>
		public CodeControlDescriptor Documentazione { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit dell'Accordion
		/// </summary>
		public AccordionControlDescriptor Accordion { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit dell'ArticoloStorico
		/// </summary>
		public CodeControlDescriptor ArticoloStorico { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit dell'IdAnagraficaStorico
		/// </summary>
		public CodeControlDescriptor IdAnagraficaStorico { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit della DataStorico
		/// </summary>
		public DateControlDescriptor DataStorico { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit della LivelloIspezioneStorico
		/// </summary>
		public CodeControlDescriptor LivelloIspezioneStorico { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit del Semaforo
		/// </summary>
		public ComboControlDescriptor Semaforo { get; protected set; }

		/// <summary>
		/// Descrittore del componente di edit dell'ImportaSuTuttiCampioni
		/// </summary>
		public ControlDescriptor ImportaSuTuttiCampioni { get; protected set; }

		/// <summary>
		/// RowEntity/ItemTemplate dell'albero del detailview principale
		/// </summary>
		public DichiarazioneEntity Entity
		{
			// The base entity is always cast to DichiarazioneEntity, so this manager only works
			// with that entity type.
			get { return (DichiarazioneEntity)this.mEntity; }
		}


		#region Override Metodi
		/// <inheritdoc />
		/// <summary>
		/// Metodi richiamato dal framework in fase di nuova creazione manager.
		/// Permette la definizione a codice di comandi aggiuntivi (mServerCommand), la sincronizzazione dei managers legati ad eventuali tab contenimenti
		/// detailviews e gli spostamenti di posizione di elementi possibili nel manager.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = CreateCommand<ModalCommand>();

			RigheDichiarazione.AllowAddNew = false;
			RigheDichiarazione.AllowDelete = false;
			RigheDichiarazione.CurrentPositionChanged = RigheDichiarazione_CurrentPositionChanged;

			//Ha deciso che delle risposte verranno visualizzate solo quelle in uso
			Risposta.ViewName = "Risposte";
			// Limits the response browser to the lines of the current row's CodRisposta. With no
			// current row, no filter is added and every response line is listed.
			Risposta.BrowserFilter = (arg) =>
			{
				var riga = RigheDichiarazione.CurrentItem as RigaDichiarazione;
				if (riga != null)
				{
					arg.Filters.Add(new DataParameter("CodRisposta", "CodRisposta", "QLTRispostaRighe", DataType.String, Operator.Equal, riga.CodRisposta));
				}
			};

			this.EsitoCombo.IsReadOnly = true;
			this.SemaforoCampioneCorrente.IsReadOnly = true;
			this.Documentazione.ViewName = "DocumentazioneQualita";
			this.ArticoloStorico.ViewName = "AnagraficaArticoli";
			this.IdAnagraficaStorico.ViewName = "AnagraficaFornitori";
			this.LivelloIspezioneStorico.ViewName = "LivelloIspezione";
			this.Allegati.UserSelect = (arg) => {

				var all = arg.CurrentItem as RigaAllegatoDocumentazione;

				// The server's "ApriAllegato" action reads the chosen attachment from the entity,
				// so it must be set before the call.
				Entity.AllegatoSelezionato = all;
				BinaryResultEntity allegato = this.mServerCommand.ExecuteAction("ApriAllegato", this.Entity) as BinaryResultEntity;
				string tempDir = Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				string path = Path.GetFullPath(Path.Combine(tempDir, Path.GetFileName(all.NomeCompleto ?? string.Empty)));
				// Keeps the attachment list open both when the file opens and when the name is
				// rejected.
				arg.CloseWindow = false;
				try
				{
					// Path.GetFileName already drops any folder part of NomeCompleto. This check
					// also rejects any name that resolves to a folder other than the temp folder
					// itself.
					if (!string.Equals(Path.GetDirectoryName(path), tempDir, StringComparison.OrdinalIgnoreCase))
					{
						throw new ArgumentException("Nome allegato non valido: " + all.NomeCompleto);
					}
					allegato.BytesToFile(path);
					Process.Start(path);
				}
				catch (Exception ex)
				{
					this.ClientCommand.ShowUserMessage(ex);
				}
			};
			this.Semaforo.IsReadOnly = true;
		}

		/// <inheritdoc />
		/// <summary>
		/// Metodo richiamato dal framework al termine di un caricamento dati della detailview e dunque corrispondente "master".
		/// Eventuali store procedures di caricamento suppletive possono essere aggiunte a manager prima dell invoke su base, mentre
		/// logiche per personalizzazione comunque precedenti alla visualizzazione posso essere aggiunte dopo.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			if (this.Entity.AllegatiDichiarazioni.Count > 0)
			{
				// Only one container is shown: the attachment rows when the declaration has
				// attachments, otherwise the plain rows.
				DynamicContainers.HiddenContainers.Add("RigheContainer");
			}
			else
			{
				DynamicContainers.HiddenContainers.Add("RigheContainerAllegati");
			}
			this.ImpostaStatoControlli();
			this.AggiornaDati();
			this.NascondiColonne();
			// A negative DecimaliMisure leaves the default "Quantita" format untouched.
			if (Entity.DecimaliMisure >= 0)
			{
				FormatInfoList["Quantita"] = new FormatInfo() {DecimalNumber = Entity.DecimaliMisure, Symbol = "" };
			}
			this.Dettaglio.IsReadOnly = true;
			if (this.Entity.GestitoLotti)

			{
				this.Dettaglio.Description = "Lotto";
				this.Dettaglio.ViewName = "AnagraficaLotti";
			}
			else if (this.Entity.GestitoMatricole)
			{
				this.Dettaglio.Description = "Matricola";
				this.Dettaglio.ViewName = "AnagraficaMatricole";
			}
			else
			{
				this.Dettaglio.Description = "No Dettagli";
				// A view name is still set even though the control is hidden.
				this.Dettaglio.ViewName = "AnagraficaLotti";
				this.Dettaglio.IsVisible = false;
			}
			if (this.Entity.TipoModulo != TipoModulo.RicezioneMateriali)
			{
				this.EsitoCombo.IsVisible = false;
				this.SemaforoCampioneCorrente.IsVisible = false;
				// This must come after NascondiColonne, because that method clears HiddenColumns
				// and would drop this entry.
				this.RigheDichiarazione.HiddenColumns.Add("CodiceDocumentazione");
			}
			// This overrides the read-only state set in OnInit. The current sample's traffic light
			// is editable only in simplified mode.
			this.SemaforoCampioneCorrente.IsReadOnly = !Entity.Semplificato;
			if (this.Entity.TipoDichiarazione == TipoDichiarazione.Singola || this.Entity.NrTotaleCampioni == 1)
			{
				this.ImportaSuTuttiCampioni.IsReadOnly = true;
			}
		}
		
		/// <inheritdoc />
		/// <summary>
		/// Metodo richiamato dal framework prima dell'esecuzione dell'azione richiesta. Qui possibile cambiare lo stato enable/disable dei
		/// bottoni disponibili.
		/// </summary>
		/// <param name="action">Nome azione in arrivo</param>
		protected override bool OnAllowAction(string action)
		{
			var isAllowed = true;
			switch (action)
			{
				case "Ok":
					// EntityState 0 is the read-only case (see ImpostaStatoControlli), so
					// confirming is disabled there.
					isAllowed = Entity.EntityState != 0;
					break;
				case "Prec":
					// Prec and Succ ignore the current position. OnAction guards the bounds
					// instead, so they do nothing on the first or last sample.
					isAllowed = Entity.TipoDichiarazione == TipoDichiarazione.Multipla && Entity.NrTotaleCampioni > 1;
					break;
				case "Succ":
					isAllowed = Entity.TipoDichiarazione == TipoDichiarazione.Multipla && Entity.NrTotaleCampioni > 1;
					break;
				case "Primo":
					isAllowed = Entity.TipoDichiarazione == TipoDichiarazione.Multipla && Entity.NrTotaleCampioni > 1 && Entity.NrCampione > 1;
					break;
				case "Ultimo":
					isAllowed = Entity.TipoDichiarazione == TipoDichiarazione.Multipla && Entity.NrTotaleCampioni > 1 && Entity.NrCampione < Entity.NrTotaleCampioni;
					break;
				case "AggiornaStorico":
				case "ImportaStorico":
					isAllowed = Entity.EntityState != 0;
					break;
			}
			return isAllowed;
		}
		
		/// <inheritdoc />
		/// <summary>
		/// Metodo richiamato dal framework una volta ottenuto OK esecuzione.
		/// </summary>
		/// <param name="action">Nome azione in arrivo</param>
		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "Ok":
					// Runs first so InfoData, InfoNumerico and InfoTesto are filled before the
					// rows are copied into the output.
					this.ConvertiInfo();
					DichiarazioneModalOutput output = new DichiarazioneModalOutput();
					this.Entity.SetEsitoTotale();
					var i = 1;
					// One header per sample, numbered 1..NrTotaleCampioni. With zero samples no
					// header is added.
					while (i <= Entity.NrTotaleCampioni)
					{
						output.TesteDichiarazione.Add(GetTestaDichiarazione(i));
						i++;
					}

					output.RigheDichiarazione.AddRange(Entity.RigheDichiarazioneUnfiltered);
					// Stores a snapshot of the computed IsRigaCompilata into the saved field.
					output.RigheDichiarazione.ForEach(a => a.RigaCompilata = a.IsRigaCompilata);
					output.Punteggio = Entity.PunteggioCampioneCorrente;
					if (Entity.Semplificato)
					{
						output.Esito = Entity.Esito;
					}
					else
					{
						// Master holds only the rows of the sample on screen, so only that sample
						// decides whether the overall result is returned.
						if (Entity.RigheDichiarazione.Master.Count > 0 && Entity.RigheDichiarazione.Master.All(a => a.IsRigaCompilata))
						{
							//Se le righe sono tutte compilate allora devo imporre l'esito totale e restituire il valore corretto
							output.Esito = Entity.Esito;
						}
						else
						{
							//Se non ci sono righe o non sono tutte compilate l'esito è non eseguito
							output.Esito = Pellarex.Enum.Esito.DaEffettuare;
						}
					}

					                    
					output.Semplificato = this.Entity.Semplificato;
					output.RigheDichiarazionePerCalcoloPercentuale = this.Entity.RigheDichiarazionePerCalcoloPercentuale;

					
					this.Entity.Result = output;
					break;
				case "Prec":
					// The guard keeps NrCampione at 1 or above, because it is used as a 1-based
					// index into the per-sample arrays.
					if (Entity.NrCampione > 1)
					{
						Entity.NrCampione--;
						AggiornaDati();
					}
					break;
				case "Succ":
					if (Entity.NrCampione < Entity.NrTotaleCampioni)
					{
						Entity.NrCampione++;
						AggiornaDati();
					}
					break;
				case "Primo":
					Entity.NrCampione = 1;
					AggiornaDati();
					break;
				case "Ultimo":
					Entity.NrCampione = Entity.NrTotaleCampioni;
					AggiornaDati();
					break;
				case "AggiornaStorico":
					this.mServerCommand.ExecuteAction(action, this.Entity);
					this.Accordion.Show("Storico");
					break;
				case "ImportaStorico":
					var rse =this.mServerCommand.ExecuteAction(action, this.Entity);
					// The rows must be reloaded before replaying the change handlers below.
					this.AggiornaDati();
					//Ho importato le righe storiche e per ognuna devo sapere se è un booleano, un numerico o una risposta combo in modo da scatenare il passaggio valore che serve a inizializzare i campi Calcolati lato server
					foreach (var riga in Entity.RigheDichiarazioneUnfiltered)
					{
						// Replays the same handler a user edit would run, so score, traffic light
						// and BloccaChiusura get computed for every imported row across all
						// samples.
						switch (riga.TipoRisposta)
						{
							case TipoRisposta.Risposta:
								OnDataSlaveChanged_Private("IdRigaRisposta", riga);
								break;
							case TipoRisposta.Misura:
								OnDataSlaveChanged_Private("Misura", riga);
								break;
							case TipoRisposta.Info:
								OnDataSlaveChanged_Private("Info", riga);
								break;
							case TipoRisposta.Punti:
								OnDataSlaveChanged_Private("Punteggio", riga);
								break;
							case TipoRisposta.Check:
								OnDataSlaveChanged_Private("Check", riga);
								break;
						}
					}
					// The view switches to the rows only when the import returned no error
					// messages.
					if (!rse.MessageList.Any(a=>a.Type == MessageType.Error))
					{
						Accordion.Show("Righe");
					}
					break;
			}
			
		}
		
		/// <inheritdoc />
		/// <summary>
		/// Metodo richiamato dal framework a seguito di variazione valore su una proprietà all'interno di un ciclo
		/// di editazione Master-dettaglio (header/righe).swich
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			switch (e.DataSlave)
			{
				case "RigheDichiarazione.Master":
					var riga = e.CurrentItem as RigaDichiarazione;
					// Rows of the current sample go through the shared handler, which is also
					// reused by the historical import.
					OnDataSlaveChanged_Private(e.Property, riga);
					break;
				case "RigheStoricoMaster":
					var rigaStoricoMaster = e.CurrentItem as RigaStoricoMaster;
					if (e.Property == "IsSelected")
					{
						OnDataSlaveChanged_Master_IsSelected(rigaStoricoMaster);
					}
					break;
			}
		}
		#endregion





		#region Metodi Presenter
		private void OnDataSlaveChanged_Private(string property, RigaDichiarazione riga)
		{
			switch (property)
			{
				case "IdRigaRisposta":
					// If no response line matches IdRigaRisposta, nothing is copied and the
					// previous score and light stay in place.
					Risposta risposta = AlbeTorGestioneQualita.GetRisposta(this.mServerCommand.AlbeTor, riga.CodRisposta);
					RigaRispostaEDI rigaRisposta = risposta.Righe.FirstOrDefault(a => a.IdRiga == riga.IdRigaRisposta);
					if (rigaRisposta != null)
					{
						//Se il modulo è di ricezione e si calcola il punteggio prendo dalle righe il punteggio associato alla risposta, altrimenti il tipo del semaforo
						if (this.Entity.TipoModulo == TipoModulo.RicezioneMateriali)
						{
							// In the materials-receipt module a response sets either a score or a
							// traffic light, never both. Other modules always take the score.
							if (this.Entity.CalcoloPunteggio && risposta.UsaPunteggio)
							{
								riga.Punteggio = rigaRisposta.Punteggio;	
							}
							else
							{
								riga.TipoSemaforo = rigaRisposta.TipoSemaforo;
							}
						}
						else
						{

							//Altrimenti prendo il punteggio dalle righe
							riga.Punteggio = rigaRisposta.Punteggio;
						}

						//Indipendentemente dal tipo di modulo li prendo dalle righe risposta
						riga.BloccaChiusura = rigaRisposta.BloccaChiusura;
					}
					break;
				case "Misura":
					// Starts at red. Yellow applies inside the yellow range, and green overrides
					// it inside the green range. Example: yellow 5–15 and green 8–12 give 10 →
					// green, 6 → yellow, 20 → red.
					riga.TipoSemaforo = TipoSemaforo.Rosso;
					if ((riga.Misura >= riga.ValoreMinimoGiallo && riga.Misura <= riga.ValoreMassimoGiallo))
					{
						riga.TipoSemaforo = TipoSemaforo.Giallo;
					}
					if ((riga.Misura >= riga.ValoreMinimoVerde && riga.Misura <= riga.ValoreMassimoVerde))
					{
						riga.TipoSemaforo = TipoSemaforo.Verde;
					}
					// Any positive measure clears the zero-measure flag. A measure of 0 leaves it
					// as it is.
					if (riga.Misura > 0)
					{
						riga.MisuraAZero = false;
					}
					break;
				case "MisuraAZero":
					// Ticking the zero-measure flag forces the measure to 0.
					riga.Misura = 0;
					break;
				case "Info":
					switch (riga.TipoDatoInfo)
					{
						case TipoDatoInfo.Data:
							// An empty value is accepted. A value that fails to parse only raises
							// a warning and is kept as typed. Parsing uses the current culture.
							if (!string.IsNullOrWhiteSpace(riga.Info))
							{
								DateTime data;
								if (!DateTime.TryParse(riga.Info, out data))
								{
									MessageList messageList = new MessageList();
									messageList.Add(new MessageItem("La data non è nel formato corretto"));
									this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
								}
							}
							break;
						case TipoDatoInfo.Numerico:
							if (!string.IsNullOrWhiteSpace(riga.Info))
							{
								decimal numero;
								if (!decimal.TryParse(riga.Info, out numero))
								{
									MessageList messageList = new MessageList();
									messageList.Add(new MessageItem("Il numero non è nel formato corretto"));
									this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList);
								}
							}
							break;
					}
					
					break;
				case "Check":
					if (riga.Check)
					{
						// A ticked check scores 1 and an unticked one scores 0.
						riga.Punteggio = 1;
					}
					else
					{
						riga.Punteggio = 0;
					}
					break;
			}
			
			// Runs after every property change, including properties this switch does not handle,
			// so the sample's totals stay in step with its rows.
			Entity.SetPunteggioCampioneCorrente();
			Entity.SetSemaforoCampioneCorrente();
		}

		private void RigheDichiarazione_CurrentPositionChanged(CurrentPositionArg arg)
		{
			var riga = arg.CurrentItem as RigaDichiarazione;
			if (riga != null)
			{
				//Nasconde e mostra le colonne a secondo del tipo di Punteggio
				AbilitaColonne(riga);
			}
		}
		
		private TestaDichiarazione GetTestaDichiarazione(int nrCampione)
		{
			return new TestaDichiarazione
			{
				IdDichiarazione = Entity.IdDichiarazione,
				TipoChiamante = Entity.TipoChiamante,
				IdChiamante = Entity.IdChiamante,
				IdRigaChiamante = Entity.IdRigaChiamante,
				IdModulo = Entity.IdModulo,
				NrCampione = nrCampione,
				Punteggio = Entity.PunteggiCampioni[nrCampione -1],
				Semaforo = Entity.SemaforiCampioni[nrCampione - 1],
				DataFineValidita = Entity.DataFineValidita,
				MesiValidita = Entity.MesiValidita
			};
		}
		
		private void OnDataSlaveChanged_Master_IsSelected(RigaStoricoMaster rigaStoricoMaster)
		{
			if (rigaStoricoMaster.IsSelected == TempTableColumnIsSelected.Selected)
			{
				// The server action reads the selected historical declaration from the entity.
				// Deselecting a row sends nothing.
				this.Entity.IdDichiarazioneStoricoSelected = rigaStoricoMaster.IdDichiarazione;
				this.mServerCommand.ExecuteAction("OnDataSlaveChanged_Master_IsSelected", this.Entity);
			}
		}

		
		private void ImpostaStatoControlli()
		{
			//Nel caso sia gestione della controparte è in sola lettura
			if (Entity.EntityState == 0)
			{
				RigheDichiarazione.IsReadOnly = true;
				ArticoloStorico.IsReadOnly = true;
				IdAnagraficaStorico.IsReadOnly = true;
				DataStorico.IsReadOnly = true;
				LivelloIspezioneStorico.IsReadOnly = true;
			}
		}

		private void AggiornaDati()
		{
			//Prima di aggiornare devo impostare l'esito totale
			if (Entity.RigheDichiarazione.Master.Count > 0 && Entity.RigheDichiarazione.Master.All(a => a.IsRigaCompilata))
			{
				//Se le righe sono tutte compilate allora devo imporre lesito totale
				Entity.SetEsitoTotale();
				Entity.SemaforoCampioneCorrente =  Entity.SemaforiCampioni[Entity.NrCampione - 1];
				Entity.PunteggioCampioneCorrente = Entity.PunteggiCampioni[Entity.NrCampione - 1];
			}
			
			// Rows and attachments are filtered to the current sample. Only these rows appear in
			// Master and drive the rest of the screen.
			Entity.InitializeRighe(Entity.RigheDichiarazioneUnfiltered.Where(a => a.NrCampione == Entity.NrCampione).ToList(),
				Entity.AllegatiDichiarazioni.Where(a => a.NrCampione == Entity.NrCampione).ToList());
		}

		private void ConvertiInfo()
		{
			//Ora devo convertire l'info alla fine perchè devo salvare tre campi distinti se la MAinfo è blank
			foreach (var riga in Entity.RigheDichiarazioneUnfiltered.Where(a => a.TipoRisposta == TipoRisposta.Info))
			{
				switch (riga.TipoDatoInfo)
				{	
					case TipoDatoInfo.Data:
						DateTime data = new DateTime();
						// A value that fails to parse leaves InfoData or InfoNumerico unchanged.
						// It uses the same current-culture parsing as the warning check.
						if (DateTime.TryParse(riga.Info, out data))
						{
							riga.InfoData = data;
						}
						break;
					case TipoDatoInfo.Numerico:
						decimal numero = new decimal();
						if (decimal.TryParse(riga.Info, out numero))
						{
							riga.InfoNumerico = numero;
						}
						break;
					case TipoDatoInfo.Testo:
						riga.InfoTesto = riga.Info;
						break;
				}
			}
		}

		private void NascondiColonne()
		{
			// Columns are rebuilt from scratch. A column is hidden when no row of the current
			// sample uses its answer type.
			RigheDichiarazione.HiddenColumns.Clear();
			if (!Entity.RigheDichiarazione.Master.Any(a => a.TipoRisposta == TipoRisposta.Check))
			{
				RigheDichiarazione.HiddenColumns.Add("Check");
			}

			if (!Entity.RigheDichiarazione.Master.Any(a => a.TipoRisposta == TipoRisposta.Info))
			{
				RigheDichiarazione.HiddenColumns.Add("Info");
			}

			if (!Entity.RigheDichiarazione.Master.Any(a => a.TipoRisposta == TipoRisposta.Punti))
			{
				RigheDichiarazione.HiddenColumns.Add("Punteggio");
			}
			
			if (!Entity.RigheDichiarazione.Master.Any(a => a.TipoRisposta == TipoRisposta.Risposta))
			{
				RigheDichiarazione.HiddenColumns.Add("DescrizioneRisposta");
			}
			
			if (!Entity.RigheDichiarazione.Master.Any(a => a.TipoRisposta == TipoRisposta.Misura))
			{
				RigheDichiarazione.HiddenColumns.Add("CodUnMis");
				RigheDichiarazione.HiddenColumns.Add("Misura");
				RigheDichiarazione.HiddenColumns.Add("MisuraAZero");
			}

			if (Entity.TipoModulo != TipoModulo.RicezioneMateriali)
			{
				RigheDichiarazione.HiddenColumns.Add("TipoSemaforo");
			}
		}
		
		private void AbilitaColonne(RigaDichiarazione riga)
		{
			// Everything is locked first and then only the editor for the row's answer type is
			// unlocked. Check is not handled here.
			Info.IsReadOnly = true;
			Punteggio.IsReadOnly = true;
			Risposta.IsReadOnly = true;
			Misura.IsReadOnly = true;
			MisuraAZero.IsReadOnly = true;
			switch (riga.TipoRisposta)
			{
				case TipoRisposta.Info:
					Info.IsReadOnly = false;
					break;
				case TipoRisposta.Punti:
					Punteggio.IsReadOnly = false;
					break;
				case TipoRisposta.Risposta:
					Risposta.IsReadOnly = false;
					break;
				case TipoRisposta.Misura:
					Misura.IsReadOnly = false;
					MisuraAZero.IsReadOnly = false;
					break;
				default:
					break;
			}
		}
        #endregion
	}
}
