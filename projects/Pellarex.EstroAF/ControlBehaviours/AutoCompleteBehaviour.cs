using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// Comportamento per la gestione della AutoComplete.
	/// </summary>
	public class AutoCompleteBehaviour : TextBehaviour
	{
		#region Thread routine

		/// <summary>
		/// Rappresenta il thread in cui vengono effettuate tutte le operazioni di comunicazione con il server.
		/// </summary>
		private AsyncOperation mUIAsyncOperation;        

		#endregion

		#region Campi

		/// <summary>
		/// Nome della query utilizzata dalla autocomplete.
		/// </summary>
		private string mQueryName;

		#endregion

		#region Propriet&

		/// <summary>
		/// Ottiene o imposta il nome della query utilizzata dalla autocomplete.
		/// </summary>
		public string QueryName
		{
			get { return mQueryName; }
			set { mQueryName = value; }
		}

		#endregion

		#region Filtro da UI

		/// <summary>
		/// Questo evento serve per aggiornare il valore del filtro del browser
		/// </summary>
		public Action<AutoCompleteBrowserFilterEventArgs> BrowserFilter;

		#endregion

		/// <summary>
		/// Se True passa automaticamente User, DBSource, Server, IDTenant e IDDeployment.
		/// </summary>
		public Boolean IncludeUserData { get; set; }

		/// <summary>
		/// Comando specifico della gestione di una autoComplete.
		/// </summary>
		protected new AutoCompleteCommand Command
		{
			get { return (AutoCompleteCommand)base.Command; }
		}

		protected override ControlCommandBase CreateControlCommand()
		{
			return new AutoCompleteCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
		}

		/// <summary>
		/// Costruttore
		/// </summary>
		public AutoCompleteBehaviour()
			: base()
		{
			// AsyncOperationManager captures the current synchronization context, so SafePost
			// later targets the thread that constructed this behaviour; create it on the UI
			// thread.
			this.mUIAsyncOperation = AsyncOperationManager.CreateOperation(Thread.CurrentThread.ManagedThreadId);

			// La comportamento di base legge i dati dalla stringa di formattazione impostata come EditMask
			// mentre le autocomplete leggono i parametri di filtraggio attraverso lo userstate del thread speciale 
			// che viene creato, di conseguenza sovrascriviamo la UseMask.
			base.UseMask = true;
		}

		public void AutoCompleteAsync(string actualText, Action<List<AutoCompleteItem>> completedCallback, Action<Exception> exceptionHandler)
		{
			// Non effettuo questa operazione in o nel thread delle query, perchè non vorrei che ci fossero
			// servizio occupati quando il prefisso è "vuoto", in questo modo verrebbero effettuate molte
			// chiamate al server per nulla.
			if (String.IsNullOrEmpty(actualText) == true || String.IsNullOrEmpty(this.QueryName) == true)
				return;

			// Filters are built on a pool thread, then the command call is posted back; both steps
			// use the same cancellation token.
			ThreadPoolHelper.QueueUserWorkItem(delegate
															{
																DataParameters filters = new DataParameters();
																// Starts with an empty pattern so a BrowserFilter
																// handler can set one; Validate then checks that
																// every filter name appears in it.
																filters.ForceWherePattern = string.Empty;
																// The handler runs first, so its parameters win: the
																// user-data entries below are added only for names
																// not already present.
																this.OnBrowserFilter(filters);
																
																// With IncludeUserData, up to five context values
																// are added: User, DBSource and Server as text,
																// IDTenant and IDDeployment as long.
																if (this.IncludeUserData)
																{
																	if (!filters.Contains("User"))
																		filters.Add(new DataParameter("User", DataType.String, UserContext.Current.User));
																	
																	if (!filters.Contains("DBSource"))
																		filters.Add(new DataParameter("DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
																	
																	if (!filters.Contains("Server"))
																		filters.Add(new DataParameter("Server", DataType.String, UserContext.Current.Server));

																	if (!filters.Contains("IDTenant"))
																		filters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
																	if (!filters.Contains("IDDeployment"))
																		filters.Add(new DataParameter("IDDeployment", DataType.Int, UserContextCore.Current.IdDeployment));
																}

																// Richiamo il metodo della classe di comando
																this.mUIAsyncOperation.SafePost(delegate
																{
																	// Runs on the captured thread; QueryName is read
																	// here, at post time, so a change made after the
																	// request is seen.
																	this.Command.AutoCompleteAsync(this.QueryName, actualText, filters, completedCallback, exceptionHandler);
																}, this.mCancellationToken);
															}, this.mCancellationToken);
		}

		private void OnBrowserFilter(DataParameters filters)
		{
			// With no handler, Validate is skipped and the filters stay as built.
			if (this.BrowserFilter != null)
			{
				AutoCompleteBrowserFilterEventArgs arg = new AutoCompleteBrowserFilterEventArgs() { Filters = filters };
				this.BrowserFilter(arg);
				// Validate runs after the handler and throws inside the worker delegate, so no
				// lookup is posted when the filters are rejected.
				arg.Validate();
			}
		}
	}
}
