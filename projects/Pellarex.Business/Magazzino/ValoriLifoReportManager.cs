/*
 * LIFO-value report manager built on the article-category manager: OnInit runs the base setup,
 * then creates its report command and sets Codice to the "AnagraficaArticoli" view. After data
 * loads, it warns the user when the entity flags the warehouse as not yet updated.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
namespace Pellarex.Magazzino
{
	public class ValoriLifoReportManager : CategorieArticoliRptManager
	{
		protected ReportCommand mServerCommand;

		public ValoriLifoReportManager()
		{
		}

		public ValoriLifoReportEntity Entity
		{
			get
			{
				// Unlike a direct cast, "as" yields null rather than throwing when mEntity is
				// another type.
				return this.mEntity as ValoriLifoReportEntity;
			}
		}
		public CodeControlDescriptor Codice
		{
			get;
			protected set;
		}

		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ReportCommand>();
			Codice.ViewName = "AnagraficaArticoli";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// The check runs after the base load handling.
			CheckMagazzinoDaAggiornare();
		}

		private void CheckMagazzinoDaAggiornare()
		{
			// When the flag is false, nothing is shown.
			if (this.Entity.MagazzinoDaAggiornare)
			{
				MessageList messageList = new MessageList();
				messageList.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Warning));
				base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
			}
		}
	}
}
