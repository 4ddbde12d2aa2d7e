/*
 * Edits per-category LIFO values: OnInit creates the server command and binds the Esercizio,
 * Magazzino and Categoria pickers to their browse views. Save and Refresh are forwarded to the
 * server with the whole entity, Cancel drops the grid rows locally, and choosing a category code
 * in a grid row copies the picker's description into that row.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class ValoriCategorieLifoManager : UIManagerBase
	{
		protected ActionViewCommand mServerCommand;

		public GridControlDescriptor RigheValoriLifo { get; protected set; }

		public CodeControlDescriptor Esercizio { get; protected set; }

		public CodeControlDescriptor Magazzino { get; protected set; }

		public CodeControlDescriptor Categoria { get; protected set; }

		public ValoriCategorieLifoEntity Entity
		{
			get { return (ValoriCategorieLifoEntity)mEntity; }
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ActionViewCommand>();
			Esercizio.ViewName = "Esercizi";
			this.Magazzino.ViewName = "Magazzini";
			this.Categoria.ViewName = "CategorieLifo";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Save":
					mServerCommand.ExecuteAction("Save", Entity);
					break;
				case "Refresh":
					mServerCommand.ExecuteAction("Refresh", Entity);
					break;
				case "Cancel":
					Entity.RigheValoriLifo = null;
					break;
				default:
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// Depends on Categoria.LastBrowserResult holding the entry just chosen in the category
			// browser.
			if (e.Property == "CodiceCategoria")
			{
				(e.CurrentItem as RigaValoriCategorieLifoDettaglio).DescrizioneCategoria = Categoria.LastBrowserResult.Description;
			}
		}
	}
}
