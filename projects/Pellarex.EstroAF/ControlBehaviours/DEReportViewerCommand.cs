using Pellarex.EstroAF;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;
using System;
using System.IO;

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// Comando specifico della gestione del controllo DEReportViewer.
	///
	/// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
	/// di gestione (DEReportviewerBehaviour).
	/// </summary>
	public class DEReportViewerCommand : WebBrowserCommand
	{
		/// <summary>
		/// Inizializza una nuova istanza della classe.
		/// </summary>
		/// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
		internal DEReportViewerCommand(UICommandInvoker invoker)
			: base(invoker)
		{
		}

		/// <summary>
		/// Visualizza il messaggio a video e una volta espressa la preferenza richiama il metodo di callback
		/// </summary>
		/// <param name="message"></param>
		/// <param name="buttons"></param>
		/// <param name="callback"></param>
		public void ShowUserMessage(TextItem message, UserMessageButton buttons, Action<UserMessageResult> callback)
		{
			// The callback travels inside Params, so the user's choice arrives through it rather
			// than as a return value; the invoker's result is discarded.
			this.mCommandInvoker.Execute(new UICommand()
			{
				Key = "CtrlShowUserMessage5",
				Params = new object[] { message, buttons, callback }
			});
		}

		/// <summary>
		/// Verifica se è presente già una istanza del PostationDEB per il file passato come argomento.
		/// </summary>
		/// <param name="reportFile">File del report da verificare</param>
		/// <returns>Vero se è stata istanziata una finestra di DEB con riferimento a tale file.</returns>
		public bool IsDesignerWithSameReportFileOpen(string reportFile)
		{
			// The handler for this key must return a boolean; null or any other type makes the
			// unboxing cast throw.
			return (bool)this.mCommandInvoker.Execute(new UICommand()
			{
				Key = "CtrlIsDesignerWithSameReportFileOpen",
				Params = new object[] { reportFile }
			});
		}
	}
}
