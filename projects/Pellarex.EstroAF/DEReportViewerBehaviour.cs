namespace Pellarex.EstroAF
{
	/// <summary>
	/// Comportamento per la gestione del controllo DEReportViewer.
	/// </summary>
	public class DEReportViewerBehaviour : Pellarex.EstroAF.WebBrowserBehaviour
	{
		/// <summary>
		/// Comando specifico della gestione di un controllo DEReportViewer.
		/// </summary>
		protected new Pellarex.EstroAF.ControlBehaviours.DEReportViewerCommand Command
		{
			get
			{
				// This cast relies on CreateControlCommand below building a DEReportViewerCommand;
				// a subclass returning another command type makes it throw.
				return ((Pellarex.EstroAF.ControlBehaviours.DEReportViewerCommand)(base.Command));
			}
		}

		protected override Pellarex.EstroAF.ControlBehaviours.Core.ControlCommandBase CreateControlCommand()
		{
			// Replaces the inherited WebBrowserCommand, so this behaviour gets the message and
			// designer checks on top of the server URL request.
			return new Pellarex.EstroAF.ControlBehaviours.DEReportViewerCommand(Pellarex.EstroAF.CommandPattern.UICommandInvokerFactory.Create(this.CommandReceiver));
		}

		/// <summary>
		/// Visualizza il messaggio a video e una volta espressa la preferenza invoca il callback
		/// </summary>
		/// <param name="message"></param>
		/// <param name="buttons"></param>
		/// <param name="callback"></param>
		public void ShowMessage(Pellarex.EstroAF.TextItem message, Pellarex.EstroAF.UserMessageButton buttons, System.Action<Pellarex.EstroAF.UserMessageResult> callback)
		{
			this.Command.ShowUserMessage(message, buttons, callback);
		}

		/// <summary>
		/// Verifica se è presente già una istanza del PostationDEB per il file passato come argomento.
		/// </summary>
		/// <param name="reportFile">File del report da verificare</param>
		/// <returns>Vero se è stata istanziata una finestra di DEB con riferimento a tale file.</returns>
		public bool IsDesignerWithSameReportFileOpen(string reportFile)
		{
			return this.Command.IsDesignerWithSameReportFileOpen(reportFile);
		}
	}
}
