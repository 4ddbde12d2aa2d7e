/*
 * Sets up a report screen on article variants. On init it creates the report command and points
 * the article lookup at the AnagraficaArticoli view with a browser filter. After data loads it
 * hides value 7 from the stock-type combo.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Magazzino
{
	public class SituazioneVariantiManager: CategorieArticoliRptManager
	{
		protected ReportCommand mServerCommand;
		public SituazioneVariantiEntity Entity { get { return (SituazioneVariantiEntity) mEntity; } }

		#region Controlli
		public CodeControlDescriptor Articolo { get; protected set; }
		public ComboControlDescriptor TipoGiacenza { get; protected set; }
		#endregion

		public SituazioneVariantiManager()
		{
		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ReportCommand>();

			Articolo.ViewName = "AnagraficaArticoli";
			Articolo.BrowserFilter = Articolo_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			TipoGiacenza.HiddenValues.Add(7);
		}

		private void Articolo_BrowserFilter(BrowserFilterArg arg)
		{
			// Compares MAGAnagraficaArticoli.GestitoVarianti with true, so the article browser
			// lists only articles flagged as variant-managed.
			arg.Filters.Add(new DataParameter("GestitoVarianti", "GestitoVarianti", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, true));
		}
	}
}
