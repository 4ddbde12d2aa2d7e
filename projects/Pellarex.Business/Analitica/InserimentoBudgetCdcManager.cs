/*
 * Runs the modal dialog that builds a cost-centre budget. Choosing a cost centre unlocks and
 * pre-fills the sub-centre, and Refresh loads the tree rows from the server. Checking a tree node
 * spreads to its subtree and its ancestors. Ok submits the entity and keeps the server result only
 * when it has no errors.
 */
namespace Pellarex.Analitica
{
	using System.Collections.Generic;
	using Pellarex.EstroAF;
	using System.Linq;
	using Pellarex.EstroAF.Core;
	using System;

	public class InserimentoBudgetCdcManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;

		public CodeControlDescriptor CentroDiCosto { get; protected set; }

		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

		public new InserimentoBudgetCdcEntity Entity
		{
			get { return this.mEntity as InserimentoBudgetCdcEntity; }
		}

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<ModalCommand>();
			this.CentroDiCosto.ViewName = "CentriCosto";

			this.SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
			this.SottocentroDiCosto.BrowserFilter = this.SottocentroDiCosto_BrowserFilter;
			// Stays locked until a cost centre is chosen; OnDataChanged_CentroDiCosto unlocks it.
			this.SottocentroDiCosto.IsReadOnly = true;
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			InserimentoBudgetCdcResult result;
			switch (action)
			{
				case "Ok":
					result = (InserimentoBudgetCdcResult)this.mServerCommand.ExecuteAction(action, this.Entity);

					// On errors the messages are shown and Result is not assigned.
					if (result.MessageList.HasErrors)
					{
						this.ClientCommand.ShowUserMessage(new TextItem("Inserimento Budget Cdc"), result.MessageList);
						return;
					}

					this.Entity.Result = result;

					break;
				case "Refresh":
					result = (InserimentoBudgetCdcResult)this.mServerCommand.ExecuteAction(action, this.Entity);
					this.Entity.RigheTreeCdc = result.RigheTree;
					break;
			}
		}
		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// With no cost centre the browser stays unfiltered.
			if (string.IsNullOrWhiteSpace(this.Entity.CodCDC)) { return; }

			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, this.Entity.CodCDC));
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "CodCDC":
					this.OnDataChanged_CentroDiCosto();
					break;
			}
		}
		private void OnDataChanged_CentroDiCosto()
		{
			SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CodCDC);

			if (!string.IsNullOrWhiteSpace(Entity.CodCDC))
			{
				var cdc = AlbeTorAnalitica.GetCentroDiCosto(this.mServerCommand.AlbeTor, this.Entity.CodCDC);

				// An invalid centre clears the sub-centre instead of taking a default.
				if (cdc.IsValid)
				{
					this.Entity.CodSottoCDC = cdc.SottoCentroDefault;
				}
				else
				{
					this.Entity.CodSottoCDC = string.Empty;
				}
			}
			else
			{
				this.Entity.CodSottoCDC = string.Empty;
			}
		}
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			// IsChecked changes on the tree are handled only here. Other RigheTreeCdc changes do
			// nothing, and only other grids reach the base handler.
			if (e.DataSlave == "RigheTreeCdc")
			{
				if (e.Property == "IsChecked")
				{
					RigaBudgetCdcTree tmp = (RigaBudgetCdcTree)e.CurrentItem;
					this.RunWithoutNotification(() =>
					{
						foreach (RigaBudgetCdcTree riga in Entity.RigheTreeCdc)
						{
							// Descendants are deeper rows of the same cost centre whose Padre
							// starts with the clicked CodTree; clicking node A1 at level 1 also
							// sets a level-2 row with Padre A1.
							if (riga.Livello > tmp.Livello && riga.CodCdc == tmp.CodCdc && riga.Padre.StartsWith(tmp.CodTree))
							{
								riga.IsChecked = tmp.IsChecked;
							}
						}

						// Only checking climbs to the ancestors; unchecking leaves the parents as
						// they are.
						if (tmp.IsChecked)
						{
							List<RigaBudgetCdcTree> nodiDaAggiornare = new List<RigaBudgetCdcTree>();
							SelezionaPadri(tmp, nodiDaAggiornare);
							foreach (RigaBudgetCdcTree riga in nodiDaAggiornare)
							{
								riga.IsChecked = tmp.IsChecked;
							}
						}
					});
				}
			}
			else
			{
				base.OnDataSlaveChanged(e);
			}
		}

		private void SelezionaPadri(RigaBudgetCdcTree riga, List<RigaBudgetCdcTree> list)
		{
			// Climbs by matching this row's Padre to another row's CodTree, taking the first
			// match, and stops when no parent is found.
			var padre = Entity.RigheTreeCdc.FirstOrDefault(a => a.CodTree == riga.Padre);
			if (padre != null)
			{
				list.Add(padre);
				SelezionaPadri(padre, list);
			}
		}
	}
}
