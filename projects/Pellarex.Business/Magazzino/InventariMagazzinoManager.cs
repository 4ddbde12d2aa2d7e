/*
 * Report filter form for warehouse inventories. It inherits the article-category filters, and on
 * init it creates the report command and points the Codice lookup at the AnagraficaArticoli view.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;
	using Pellarex.Common;

	public class InventariMagazzinoManager : CategorieArticoliRptManager
	{
		protected ReportCommand mServerCommand;

		public InventariMagazzinoEntity Entity
		{
			get { return (InventariMagazzinoEntity)mEntity; }
		}

		public CodeControlDescriptor Codice { get; protected set; }

		public InventariMagazzinoManager() : base()
		{

		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ReportCommand>();

			this.Codice.ViewName = "AnagraficaArticoli";
		}
	}
}
