/*
 * Edits per-article LIFO values: OnInit creates the server command, binds the Esercizio, Magazzino
 * and Articolo pickers to their browse views and filters the article browser. Save and Refresh
 * send the entity to the server, Cancel only clears the grid rows, and choosing an article code in
 * a grid row copies the browser's description into that row.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class ValoriLifoManager : UIManagerBase
	{
		protected ActionViewCommand mServerCommand;

		public GridControlDescriptor RigheValoriLifo { get; protected set; }

		public CodeControlDescriptor Esercizio { get; protected set; }

		public CodeControlDescriptor Magazzino { get; protected set; }

		public CodeControlDescriptor Articolo { get; protected set; }

		public ValoriLifoEntity Entity
		{
			get { return (ValoriLifoEntity)mEntity; }
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ActionViewCommand>();
			Esercizio.ViewName = "Esercizi";
			this.Magazzino.ViewName = "Magazzini";
			this.Articolo.ViewName = "AnagraficaArticoli";
			this.Articolo.BrowserFilter = CodiceArticolo_BrowserFilter;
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
					// Cancel makes no server call; it only drops the rows held by the entity.
					Entity.RigheValoriLifo = null;
					break;
				default:
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// Depends on Articolo.LastBrowserResult holding the entry just chosen in the article
			// browser.
			if (e.Property == "CodiceArticolo")
			{
				(e.CurrentItem as RigaValoriLifoDettaglio).DescrizioneArticolo = Articolo.LastBrowserResult.Description;
			}
		}

		/// <summary>
		/// Names NoMagazzino as the where pattern and adds it with value false, so the article
		/// browser is filtered on NoMagazzino equal to false.
		/// </summary>
		private void CodiceArticolo_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "NoMagazzino";
			arg.Filters.Add(new DataParameter("NoMagazzino", "NoMagazzino", null, DataType.Boolean, Operator.Equal, false));
		}
	}
}
