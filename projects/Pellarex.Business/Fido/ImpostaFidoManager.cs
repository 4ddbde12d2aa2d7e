/*
 * Lets the user pick clients or a category, load their credit settings into a grid through the
 * server Refresh action, edit them and send them back with Save. Two checklist options, DDT
 * follow-invoice and orders follow-invoice, become read-only and false whenever their parent flag
 * is off. That check runs on load, on each change of a parent flag and right before saving.
 * Selecting a grid row opens the client's credit card if its credit is managed and shows a message
 * otherwise. Editing a row's RagioneSociale marks that row as selected.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Fido
{
	public class ImpostaFidoManager : UIManagerBase
	{
		protected ActionViewCommand mServerCommand;

		public CodeControlDescriptor			IdAnagrafica						{ get;protected set; }
		public CodeControlDescriptor			Categoria							{ get;protected set; }
		public RadiolistControlDescriptor		Selezione							{ get;protected set; }
		public ListViewControlDescriptor		GrigliaFido							{ get;protected set; }
		public ChecklistControlDescriptor		ConsideraScoperto					{ get;protected set; }
		public ControlDescriptor				MassimoScoperto						{ get;protected set; }
		public ControlDescriptor				ImportoMassimoOrdine				{ get;protected set; }
		public ControlDescriptor				ImportoMassimoFattura				{ get;protected set; }
		public ControlDescriptor				Giorni								{ get;protected set; }
		public ControlDescriptor				Bloccante							{ get;protected set; }

		public ImpostaFidoEntity Entity
		{
			get { return mEntity as ImpostaFidoEntity; }
		}

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand							= CreateCommand<ActionViewCommand>();

			IdAnagrafica.ViewName					= ItemName.AnagraficaClienti;
			IdAnagrafica.BrowserStart				= Common.UIUtility.BrowserStartAnagrafiche;
			IdAnagrafica.BrowserFilter				= IdAnagrafica_BrowserFilter;

			GrigliaFido.UserSelect					= GrigliaFido_UserSelect;
			
			Categoria.ViewName						= ItemName.CategorieClienti;
		}

		protected override void OnAction(string action)
		{
			// The highlighted row is read for every action but used only by CMAnagraficaCliente.
			var			currentItem					= GrigliaFido.CurrentItem as RigaFidoEntity;
			switch(action)
			{
				case ItemName.Refresh:
					{
						// The server returns a result whose ClientiFido table replaces the grid
						// contents.
						ResultEntity actionResult = mServerCommand.ExecuteAction(ItemName.Refresh, Entity);
						RefreshDatiResult(actionResult);
					}
					break;
				case ItemName.Save:
					{
						// The locks are reapplied just before saving, so any follow-invoice option
						// whose parent flag is off goes to the server as false.
						AbilitaFlagDDT(Entity.DDTDaFatturare);
						AbilitaFlagOrdine(Entity.OrdiniDaEvadere);
						AggiornaDati();
					}
					break;
				case ItemName.Cancel:
					{
						// Cancel drops the loaded rows without calling the server.
						Entity.ClientiFido							= null;	
					}
					break;
				case ItemName.CMAnagraficaCliente:
					{
						MostraAnagraficaClienteSelezionato(currentItem.IdAnagrafica);
					}
					break;
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// The selection radio list goes back to value 0 on every load.
			Entity.Selezione								= 0;
			AbilitaFlagDDT(Entity.DDTDaFatturare);
			AbilitaFlagOrdine(Entity.OrdiniDaEvadere);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch(e.Property)
			{
				case STDAnagraficaClientiItem.DDTDaFatturare:
					AbilitaFlagDDT(Entity.DDTDaFatturare);
					break;
				case STDAnagraficaClientiItem.OrdiniDaEvadere:
					AbilitaFlagOrdine(Entity.OrdiniDaEvadere);
					break;
			}
		}

		/*
		 * Refresh dei dati
		 */
		private void RefreshDatiResult(ResultEntity result)
		{
			Entity.ClientiFido							= result.Data.Get<TempTable>(ItemName.ClientiFido);
		}
		private void AggiornaDati()
		{
			ResultEntity result							= mServerCommand.ExecuteAction(ItemName.Save, Entity);
			if(!result.MessageList.HasErrors)
			{
				// The grid is emptied only when the save reports no errors, so after a failure the
				// edited rows remain for correction.
				Entity.ClientiFido						= null;
			}
		}

		private void AbilitaFlagDDT(bool includiDdtDaFatturareFido)
		{
			if(!includiDdtDaFatturareFido)
			{
				// Only the DDT follow-invoice option of the checklist is locked, and the other
				// options stay editable.
				ConsideraScoperto.ReadonlyValues.Add(STDAnagraficaClientiItem.DDTSegueFattura);
				Entity.DDTSegueFattura				= false;
			}
			else
			{
				ConsideraScoperto.ReadonlyValues.Remove(STDAnagraficaClientiItem.DDTSegueFattura);
			}
		}

		private void AbilitaFlagOrdine(bool includiOrdineDaFatturareFido)
		{
			if(!includiOrdineDaFatturareFido)
			{
				ConsideraScoperto.ReadonlyValues.Add(STDAnagraficaClientiItem.OrdiniSegueFattura);
				Entity.OrdiniSegueFattura				= false;
			}
			else
			{
				ConsideraScoperto.ReadonlyValues.Remove(STDAnagraficaClientiItem.OrdiniSegueFattura);
			}
		}

		private void MostraAnagraficaClienteSelezionato(int idAnagrafica)
		{
			ClientCommand.ShowCard(ItemName.AnagraficaClienti, idAnagrafica);
		}

		private void MostraFidoClienteSelezionato(int idAnagrafica)
		{
			ClientCommand.ShowCard(ItemName.FidoClienti, idAnagrafica);
		}

		private void GrigliaFido_UserSelect(UserSelectArg arg)
		{
			arg.CloseWindow								= false;
			RigaFidoEntity fidoClientiRighe				= arg.CurrentItem as RigaFidoEntity;
			// FidoGestito decides whether the credit card can be opened from the grid.
			if(fidoClientiRighe.FidoGestito)
			{
				MostraFidoClienteSelezionato(fidoClientiRighe.IdAnagrafica);
			}
			else
			{
				ClientCommand.ShowUserMessage(new TextItem("Il Cliente non ha il fido gestiro, procedere manualmente dalla procedura", -1));
			}
		}

		private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern				= $"({STDAnagraficaClientiItem.FineValidita} OR {STDAnagraficaClientiItem.FineValiditaNulla})";
			arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValidita, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
			arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValiditaNulla, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.Equal, null));
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			RigaFidoEntity modifiedItem = e.CurrentItem as RigaFidoEntity;

			if (e.Property == nameof(RigaFidoEntity.RagioneSociale))
			{
				// Changing the name on a row flags that row as selected in the temp table, before
				// the base handling runs.
				modifiedItem.IsSelected = TempTableColumnIsSelected.Selected;
			}

			base.OnDataSlaveChanged(e);
		}
	}
}
