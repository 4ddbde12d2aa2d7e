/*
 * Sets up the cost-centre card. On init it creates the server card command, points both sub-centre
 * lookups at the SottoCentriDiCosto view and the responsible lookup at Operai, and wires a browser
 * filter and a delete guard. Editing a sub-centre code in the grid then refreshes that row's
 * description. Deletion is refused for sub-centres that the entity marks as moved.
 */
using System;
using Pellarex.Analitica;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class CentriDiCostoManager : UIManagerBase
	{
		#region Fields

		protected CardCommand mServerCommand;

		#endregion

		#region Properties

		public CodeControlDescriptor CodSottoCentroDefault { get; protected set; }

		public GridControlDescriptor RigheSottocentri { get; protected set; }

		public CodeControlDescriptor RigheSottocentri_Sottocentro { get; protected set; }

		public CodeControlDescriptor Responsabile { get; protected set; }

		public CentriDiCostoEntity Entity
		{
			get { return mEntity as CentriDiCostoEntity; }
		}

		#endregion

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();
			CodSottoCentroDefault.ViewName = "SottoCentriDiCosto";
			RigheSottocentri_Sottocentro.ViewName = "SottoCentriDiCosto";
			// The guard is attached here, so each delete on the RigheSottocentri grid first calls
			// RigheSottocenti_BeforeDelete, which can set a cancel message.
			RigheSottocentri.BeforeDelete = RigheSottocenti_BeforeDelete;

			Responsabile.ViewName = "Operai";
			Responsabile.BrowserFilter = Responsabile_BrowserFilter;
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// Only edits in the RigheSottocentri grid are handled, and a blank or whitespace code
			// clears the row description.
			if (e.DataSlave == "RigheSottocentri")
			{
				var currentItem = e.CurrentItem as RigaSottocentro;
				if (string.IsNullOrWhiteSpace(currentItem.CodSottoCdc))
				{
					currentItem.Descrizione= string.Empty;
					return;
				}

				// When no browser result exists, the row keeps the description it already had.
				if (RigheSottocentri_Sottocentro.LastBrowserResult != null)
				{
					currentItem.Descrizione = RigheSottocentri_Sottocentro.LastBrowserResult.Description;
				}
			}
		}

		private void Responsabile_BrowserFilter(BrowserFilterArg arg)
		{
			// Adds a NotEqual true condition on the Disattivo column of PRDOperai, so workers
			// flagged Disattivo are left out of the browser.
			arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.NotEqual, true));
		}

		private void RigheSottocenti_BeforeDelete(BeforeDeleteArg arg)
		{
			var currentItem = arg.CurrentItem as RigaSottocentro;
			// Deletion is cancelled only if the code is a key of SottoCdcMovimentati and its value
			// is true. A null map, a missing key or a false value lets the delete go ahead.
			if (currentItem != null && currentItem.CodSottoCdc != null &&
				Entity.SottoCdcMovimentati != null && Entity.SottoCdcMovimentati.ContainsKey(currentItem.CodSottoCdc) && Entity.SottoCdcMovimentati[currentItem.CodSottoCdc])
			{
				arg.CancelMessage = new TextItem("Non è possibile cancellare questo sottocentro in quanto risulta movimentato");
			}
		}
	}
}
