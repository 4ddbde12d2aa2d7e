/*
 * Drives a wizard that imports balance sheets from Excel files found in a folder. On load, the
 * folder defaults to a subfolder of the user's Documents directory named after the licensed
 * product. When the user moves forward from "Filtri", OnBeforeAction scans the top level of that
 * folder for .xls and .xlsx files. It wraps each file in a BinaryResultEntity collected in
 * Entity.BinaryResultList, and returns error messages for a missing folder, an empty folder or
 * locked files. OnAllowAction and OnAfterAction then use Entity.EsitoNegativo to stop forward
 * moves from the check list while errors remain. They also choose between an info message and
 * showing the error sections in "Simulazione", "ListaControllo" and "Esito".
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using Pellarex.Consolidati;
using System.Data.SqlClient;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.IO;


namespace Pellarex.Consolidati
{
	/// <summary>
	/// The public descriptor properties are dereferenced in OnInit right after base.OnInit, so they
	/// must be set by then.
	/// </summary>
	public class ImportazioneBilanciManager : UIManagerBase
	{
		#region Properties and Fields

		#region PartialServerCommand

		/// <summary>
		/// Command utilizzato quando l'intera gestione è sul server
		/// </summary>
		protected Pellarex.EstroAF.WizardCommand mServerCommand;

		#endregion
		#region CodeControlDescriptor

		/// <summary>
		/// CodeControlDescriptor Periodo ( EstroAF )
		/// </summary>
		public Pellarex.EstroAF.CodeControlDescriptor Periodo { get; protected set; }

		/// <summary>
		/// CodeControlDescriptor Divisa ( EstroAF )
		/// </summary>
		public Pellarex.EstroAF.CodeControlDescriptor Divisa { get; protected set; }

		/// <summary>
		/// SelectFileControlDescriptor SelectFolder ( EstroAF )
		/// </summary>
		public Pellarex.EstroAF.SelectFileControlDescriptor SelectFolder { get; protected set; }

		/// <summary>
		/// CodeControlDescriptor Causale ( EstroAF )
		/// </summary>
		public Pellarex.EstroAF.CodeControlDescriptor Causale { get; protected set; }




		#endregion
		#region ListViewControlDescriptor

		/// <summary>
		/// ListViewControlDescriptor GridSelezioneFiles ( EstroAF )
		/// </summary>
		public Pellarex.EstroAF.ListViewControlDescriptor GridSelezioneFiles { get; protected set; }
		/// <summary>
		/// ListViewControlDescriptor GridSelezioneFogli ( EstroAF )
		/// </summary>
		public Pellarex.EstroAF.ListViewControlDescriptor GridSelezioneFogli { get; protected set; }
		#endregion
		#region OperationResultControlDescriptor

		/// <summary>
		/// OperationResultControlDescriptor
		/// </summary>
		public Pellarex.EstroAF.OperationResultControlDescriptor GridEsito { get; protected set; }

		/// <summary>
		/// OperationResultControlDescriptor
		/// </summary>
		public Pellarex.EstroAF.OperationResultControlDescriptor GridSimulazione { get; protected set; }

		/// <summary>
		/// OperationResultControlDescriptor
		/// </summary>
		public Pellarex.EstroAF.OperationResultControlDescriptor GridListaControllo { get; protected set; }

		#endregion
		#region Entity

		/// <summary>
		/// Typed view over mEntity. The direct cast throws InvalidCastException if the bound entity
		/// is not an ImportazioneBilanciEntity.
		/// </summary>
		public ImportazioneBilanciEntity Entity { get { return (ImportazioneBilanciEntity)mEntity; } }

		#endregion
		#endregion


		#region constructor

		public ImportazioneBilanciManager() : base()
		{
		}

		#endregion

		#region Override UIManagerBase

		public override void OnInit()
		{

			base.OnInit();

			mServerCommand = CreateCommand<WizardCommand>();

			Periodo.ViewName = "PeriodiBilanci";
			// Only open periods (Chiuso = false) can be chosen.
			Periodo.BrowserFilter = Periodo_BrowserFilter;
			// The selector picks a folder rather than a file and displays its full path.
			SelectFolder.DialogType = EstroAF.DialogType.SelectFolder;
			SelectFolder.ShowFullPath = true;
			 

			Causale.ViewName = "CausaliScritture";
			// The cause is shown but cannot be changed by the user.
			Causale.IsReadOnly = true;

			GridEsito.PositiveControlDescriptor.UserSelect = GridEsito_PositiveControlDescriptor_UserSelect;
			
			Divisa.ViewName = "Divise";
			// The check-list grid hides its positive section, so only errors are listed there.
			GridListaControllo.ShowPositiveResult = false;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Overwrites PercorsoCartella on every data load, so any path chosen earlier is
			// replaced. For example, a Documents folder "<Documents>" and a product "<Product>"
			// combine into "<Documents>\<Product>".
			Entity.PercorsoCartella = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), UserContext.Current.License.Product);
		}

		/// <summary>
		/// PreviousPhase is blocked only in "Esito". LastPhase is refused in "Esito". In
		/// "ListaControllo", both LastPhase and NextPhase require EsitoNegativo to be null or to
		/// have an empty Master; otherwise they return true. Any other action goes to base.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "PreviousPhase":
					if (Entity.CurrentState == "Esito")
					{
						return false;
					}
					break;
				case "LastPhase":
					switch (Entity.CurrentState)
					{
						case "Esito":
							return false;
						case "ListaControllo":
							if (Entity.EsitoNegativo != null)
							{
								return Entity.EsitoNegativo.Master.IsEmpty;
							}
							break;
					}
					return true;
				case "NextPhase":
					switch (Entity.CurrentState)
					{
						case "ListaControllo":
							if (Entity.EsitoNegativo != null)
							{
								return Entity.EsitoNegativo.Master.IsEmpty;
							}
							break;
					}
					return true;
				default:
					return base.OnAllowAction(action);
			}
			return true;
		}

		/// <summary>
		/// Reacts to the state reached after a forward move. In "Simulazione" an info message
		/// appears only when there are no negative rows, and the grids are untouched. In
		/// "ListaControllo" the negative section is shown when errors exist; otherwise a message is
		/// shown and the section is hidden. In "Esito" only the outcome grid's negative section is
		/// toggled.
		/// </summary>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			MessageList Messages = new MessageList();

			switch (action)
			{
				case "FirstPhase":
					break;
				case "LastPhase":
				case "NextPhase":
					switch (Entity.CurrentState)
					{
						case "Simulazione":

							if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
							{
								Messages.Add(new MessageItem("Non sono stati rilevati errori o incongruenze nei file importati. E' possibile procedere alla prossima fase.", -1, Pellarex.EstroAF.MessageType.Info));
								base.ClientCommand.ShowUserMessage(new TextItem("Importazione Bilanci", -1), Messages);
							}
							break;
						case "ListaControllo":
							if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
							{
								GridSimulazione.ShowNegativeResult = true;
							}
							else
							{
								Messages.Add(new MessageItem("Controllo eseguito senza errori.", -1, Pellarex.EstroAF.MessageType.Info));
								base.ClientCommand.ShowUserMessage(new TextItem("Importazione Bilanci", -1), Messages);
								GridSimulazione.ShowNegativeResult = false;
							}
							break;
						case "Esito":
							if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
							{
								GridEsito.ShowNegativeResult = true;
							}
							else
							{
								GridEsito.ShowNegativeResult = false;
							}
							break;
					}
					break;
				case "PreviousPhase":
					break;
				case "CompensaCliente":
					break;
			}
		}

		/// <summary>
		/// Only forward moves are checked here. Other actions call base.OnBeforeAction, but the
		/// method still returns its own local list, which is empty for them.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			var lMessages = new MessageList();
			if (action != "NextPhase" && action != "LastPhase") 
				base.OnBeforeAction(action);
			else
			{
				switch (Entity.CurrentState)
				{
					case "Filtri":
						// The list is reset on each forward move from "Filtri", so repeated passes
						// do not pile up files. This reset happens even when the path is empty.
						Entity.BinaryResultList = new List<BinaryResultEntity>();
						// With a null or empty path nothing is scanned and no message is added, so
						// the list stays empty.
						if (!string.IsNullOrEmpty(Entity.PercorsoCartella))
						{
							// List.Contains compares the extension with ordinal case, so "a.XLSX"
							// yields ".XLSX" and is skipped.
							var ext = new List<string>() {".xls", ".xlsx"};
							if (!Directory.Exists(Entity.PercorsoCartella))
							{
								lMessages.Add(new MessageItem("Il percorso specificato non esiste", -1, MessageType.Error));
								// Leaves the switch, skipping the scan; only the "path does not
								// exist" error is returned.
								break;
							}
							// TopDirectoryOnly: files in subfolders are not considered.
							var files = Directory.GetFiles(Entity.PercorsoCartella, "*.*", SearchOption.TopDirectoryOnly)
								.Where(s => ext.Contains(Path.GetExtension(s))).ToList();
							if (files.Count > 0)
							{
								// Each file becomes a BinaryResultEntity built from its path, with
								// the bare file name stored under "NomeFile". The exact type check
								// catches only IOException itself, not its subclasses. If the path
								// contains "~$", no message is added and the file is left out.
								files.ForEach(p =>
								{
									try
									{
										var bf = new BinaryResultEntity(p);
										bf.Data.Add("NomeFile",new FileInfo(p).Name);
										Entity.BinaryResultList.Add(bf);
									}
									catch (Exception e)
									{
										if (e.GetType() == typeof(IOException))
										{
											if (!p.Contains("~$"))
												lMessages.Add(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, Path.Combine(Entity.PercorsoCartella, p)));
										}
										else
										{
											// Any other exception propagates out of ForEach and
											// out of the method.
											throw e;
										}
									}
								});
							}
							else
								lMessages.Add(new MessageItem("Nessun file presente nel percorso specificato", -1, MessageType.Error));
						}
						break;
				}
			}
			return lMessages;
		}
		/// <summary>
		/// Overridden with an empty body, so the base handling of data changes does not run for
		/// this screen.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
		}
		#endregion

		#region Business Methods

		# region Eventi Control Descriptor - User Select

		/// <summary>
		/// Keeps the window open and opens the "ScrittureBilanci" card for the outcome row's
		/// IdScrittura.
		/// </summary>
		private void GridEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow = false;
			RigaEsitoGenerazioneScrittura scrittura = arg.CurrentItem as RigaEsitoGenerazioneScrittura;
			base.ClientCommand.ShowCard("ScrittureBilanci", scrittura.IdScrittura);
		}
		#endregion

		/// <summary>
		/// Only open periods (Chiuso = false on CNSPeriodi) are offered.
		/// </summary>
		private void Periodo_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("Chiuso", "Chiuso", "CNSPeriodi", Pellarex.EstroAF.DataType.Boolean, Operator.Equal, false));
		}
		#endregion
    }
}
