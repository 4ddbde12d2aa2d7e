/*
 * Report filter form for article lots or serial numbers. OnDataLoaded picks the Articolo and
 * Dettaglio lookup views from the entity's TipoDettaglio. The browser filter installed in OnInit
 * narrows Dettaglio to a single article when the article range has identical, non-empty bounds.
 */
namespace Pellarex.Magazzino
{
	using System;
	using System.Collections.Generic;
	using Pellarex.EstroAF;
	using Pellarex.Common;

	public class LottiMatricoleArticoliManager : CategorieArticoliRptManager
	{
		protected ReportCommand mServerCommand;

		public CodeControlDescriptor Articolo { get; protected set; }
		public CodeControlDescriptor Dettaglio { get; protected set; }

		public LottiMatricoleArticoliEntity Entity
		{
			get { return (LottiMatricoleArticoliEntity)mEntity; }
		}

		public LottiMatricoleArticoliManager() : base()
		{

		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ReportCommand>();

			Dettaglio.BrowserFilter = Dettaglio_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Only Lotti and Matricole set views. Any other TipoDettaglio leaves both lookups as
			// they were configured.
			switch (Entity.TipoDettaglio)
			{
				case Pellarex.Enum.TipoDettaglio.Lotti:
					Articolo.ViewName = "AnagraficaArticoliLotti";
					Dettaglio.ViewName = "AnagraficaLotti";
					break;
				case Pellarex.Enum.TipoDettaglio.Matricole:
					Articolo.ViewName = "AnagraficaArticoliMatricole";
					Dettaglio.ViewName = "AnagraficaMatricole";
					break;
			}
		}

		private void Dettaglio_BrowserFilter(BrowserFilterArg arg)
		{
			// Example: ArticoloDa and ArticoloA both "A1" add the filter CodArt = A1. An empty
			// bound or a wider range passes an equivalent parameter to Remove instead, so no
			// article restriction is added.
			if (!string.IsNullOrEmpty(Entity.ArticoloDa) && !string.IsNullOrEmpty(Entity.ArticoloA) &&
				Entity.ArticoloDa == Entity.ArticoloA)
			{
				arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
			}
			else
			{
				arg.Filters.Remove(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ArticoloDa));
			}
		}
	}
}
