/*
 * Drives the allocation-model card. It configures the row lookups for analytic account, cost
 * centre and sub-centre with views and browser filters, mirrors the entity's matched accounts into
 * an observable list after each load, and reacts to row edits. Choosing an account fills the row
 * description from the browser, while choosing a cost centre reads that centre through
 * mServerCommand and copies its allocation type and default sub-centre onto the row. CMAbbinaConti
 * opens a modal that rebuilds the matched accounts, CodRiparto changes are pushed onto selected
 * matches, and CMApriContoContabile opens the ledger card of the current match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	public class ModelliDiRipartoManager : UIManagerBase
	{
		#region Fields
		protected CardCommand mServerCommand;
		#endregion

		#region Properties
		public ListViewControlDescriptor RigheConti { get; protected set; }

		public GridControlDescriptor RigheModello { get; protected set; }

		public CodeControlDescriptor RigheModello_CodContoAnalitico { get; protected set; }

		public CodeControlDescriptor RigheModello_CentroDiCosto { get; protected set; }

		public CodeControlDescriptor RigheModello_Sottocentro { get; protected set; }


		public ModelliDiRipartoEntity Entity
		{
			get { return mEntity as ModelliDiRipartoEntity; }
		}

		#endregion

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();
			RigheModello_CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
			RigheModello_CodContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
			RigheModello_CodContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			RigheModello_CodContoAnalitico.BrowserFilter = ContoAnalitico_BrowserFilter;

			RigheModello_CentroDiCosto.ViewName = "CentriCosto";
			RigheModello_CentroDiCosto.BrowserFilter = RigheModello_CentroDiCosto_BrowserFilter;

			RigheModello_Sottocentro.ViewName = "SottoCentriDiCosto";
			RigheModello_Sottocentro.BrowserFilter = RigheModello_Sottocentro_BrowserFilter;

		}

		#region Methods
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// RigheConti is rebuilt from ListRigheContiAbbinati on every load, so the list view
			// shows the loaded matches and not an earlier list.
			Entity.RigheConti = new ObservableList<RigaContiModello>(Entity.ListRigheContiAbbinati);
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			var currentItem = e.CurrentItem as RigaModello;
			// Edits to any other row property need nothing beyond the base call above.
			switch (e.Property)
			{
				case "CodContoAnalitico":
					OnDataSlaveChanged_CodContoAnalitico(currentItem);
					break;
				case "CentroDiCosto":
					OnDataSlaveChanged_CentroDiCosto(currentItem);
					break;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "CMAbbinaConti":
					// Matching is allowed whenever the entity state is anything other than None.
					return Entity.EntityState != CardEntityState.None;

				case "CMApriContoContabile":
					var currentRow = RigheConti.CurrentItem as RigaContiModello;
					// Opening the ledger card needs a selected row with a non-empty CodConto.
					if (currentRow == null || string.IsNullOrEmpty(currentRow.CodConto))
					{
						return false;
					}

					return true;
			}

			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			switch (action)
			{
				case "CMAbbinaConti":
					// The modal receives the accounts already matched and the model code. A null
					// result leaves the entity untouched.
					var params_ = new ContiModelloDiRipartoParamEntity();
					params_.ContiGiaAbbinati = Entity.ListRigheContiAbbinati;
					params_.CodRiparto = Entity.CodRiparto;
					
					var contiAbbinati =
						ClientCommand.ShowModal<List<RigaContiModello>>("ModelliRipartoConti", null, null, params_);
					if (contiAbbinati != null)
					{
						// The matched list is replaced rather than merged. RigheConti is then
						// rebuilt from it, so the list view shows exactly what the modal returned.
						Entity.ListRigheContiAbbinati = new List<RigaContiModello>();
						Entity.ListRigheContiAbbinati.AddRange(contiAbbinati);
						// Imposto il codice piano di riparto degli abbinati selezionati
						Entity.ListRigheContiAbbinati.Where(a => a.Selezionato).ToList().ForEach(a => a.CodRiparto = Entity.CodRiparto);
						Entity.RigheConti = new ObservableList<RigaContiModello>(Entity.ListRigheContiAbbinati);
					}

					break;

				case "CMApriContoContabile":
					var currentRow = RigheConti.CurrentItem as RigaContiModello;
					ClientCommand.ShowCard("PianoDeiConti", currentRow.CodConto);

					break;

			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			// Keeps selected matches in step with the header: if CodRiparto becomes X, every row
			// with Selezionato set now carries X, and unselected rows keep their value.
			if (e.Property == "CodRiparto")
			{
				// Se cambia il codice di riparto, lo itero sugli abbinati selezionati
				Entity.RigheConti.Where(a => a.Selezionato).ToList().ForEach(a => a.CodRiparto = Entity.CodRiparto);
			}
		}

		private void RigheModello_CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// With an allocation type set, the browser shows centres whose TipoRiparto equals
			// Costi for a cost model, or Ricavi otherwise, together with those equal to Entrambi.
			// The forced pattern joins the two parameters with OR. With Nessuno no filter is
			// added.
			if (Entity.TipoRipartizione != Enum.TipoRipartoAnalitico.Nessuno)
			{
				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal,
					Entity.TipoRipartizione == Enum.TipoRipartoAnalitico.Costo ? Enum.TipoRipartoCdcCom.Costi : Enum.TipoRipartoCdcCom.Ricavi));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal,
					Enum.TipoRipartoCdcCom.Entrambi));
			}
		}

		private void RigheModello_Sottocentro_BrowserFilter(BrowserFilterArg arg)
		{
			var currentItem = RigheModello.CurrentItem as RigaModello;

			// Limits sub-centres to those paired in ANAMatriceCentriCosto with the CentroDiCosto
			// of the grid's current row.
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, currentItem.CentroDiCosto));
		}


		private void OnDataSlaveChanged_CodContoAnalitico(RigaModello riga)
		{
			// Clearing the account also clears its description. Otherwise the description is taken
			// from the last browser result when one exists.
			if (string.IsNullOrWhiteSpace(riga.CodContoAnalitico))
			{
				riga.DescrizioneConto = string.Empty;
				return;
			}

			if (RigheModello_CodContoAnalitico.LastBrowserResult != null)
			{
				riga.DescrizioneConto = RigheModello_CodContoAnalitico.LastBrowserResult.Description;
			}
		}

		private void OnDataSlaveChanged_CentroDiCosto(RigaModello currentRow)
		{
			if (currentRow != null)
			{
				if (!string.IsNullOrWhiteSpace(currentRow.CentroDiCosto))
				{
					// If the centre read back is valid, its TipoRiparto is copied to the row. A
					// non-blank default sub-centre becomes the row's sub-centre, and otherwise the
					// sub-centre is emptied. A blank centre code empties it too, so for a non-null
					// row a sub-centre from an earlier centre never survives.
					var centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentRow.CentroDiCosto);
					if (centroDiCosto.IsValid)
					{
						currentRow.TipoRipartoCdc = centroDiCosto.TipoRiparto;
					}

					if (!string.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
					{
						currentRow.Sottocentro = centroDiCosto.SottoCentroDefault;
						return;
					}
					
					currentRow.Sottocentro = string.Empty;
				}
				else
				{
					currentRow.Sottocentro = string.Empty;
				}
			}
		}

		private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				// When validity dates are managed, an account passes if FineValidita is on or
				// after the application date or is null, with the two conditions joined by OR.
				arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual
					, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
			}
		}
		#endregion

	}
}
