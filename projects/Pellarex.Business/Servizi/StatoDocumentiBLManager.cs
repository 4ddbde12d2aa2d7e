/*
 * Card manager that creates a server card command on init and sets the SoloLettura control to
 * read-only, with no actions or data handling of its own.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;

	/// <summary>
	///		DataManager per StatoDocumentiBLManager
	/// </summary>
	public class StatoDocumentiBLManager : UIManagerBase
	{
		protected CardCommand mCommand;

		public ControlDescriptor SoloLettura { get; protected set; }

		public StatoDocumentiBLManager()
		{
		}

		public new StatoDocumentiBLEntity Entity
		{
			get { return (StatoDocumentiBLEntity)this.mEntity; }
		}

		public override void OnInit()
		{
			this.mCommand = this.CreateCommand<CardCommand>();

			this.SoloLettura.IsReadOnly = true;                               
		}
	}
}
