/*
 * Drives a calendar-activity screen. OnInit creates the server command, binds the group and
 * operator lookups and adds a filter to the operator browser. After data loads, the operator,
 * group and operator-tree controls are editable only when AttivitaPerAltri is set. A change of
 * group reloads that group's operator list, and a change of operator resolves its ScheduleID, with
 * -1 meaning none. Checking or unchecking operators keeps OperatoriSelezionati in step with their
 * ScheduleIDs, and Refresh is sent to the server with the whole entity.
 */
namespace Pellarex.CRM
{
	using System;
	using System.Linq;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;

	public partial class CalendarioAttivitaManager
	{
		/// <summary>
		/// Server command used both for CRM lookups through its AlbeTor and to run the Refresh
		/// action.
		/// </summary>
		protected ActionViewCommand mServerCommand;

		public CodeControlDescriptor Operatore { get; protected set; }

		public CodeControlDescriptor GruppoCRM { get; protected set; }

		public TreeViewControlDescriptor TreeOperatoriDescriptor { get; protected set; }

		public override void OnInit()
		{
			// Must be created before any lookup, because OnDataChanged and the Refresh action both
			// go through this command and its AlbeTor.
			this.mServerCommand = this.CreateCommand<ActionViewCommand>();
			this.GruppoCRM.ViewName = "GruppiCRM";
			this.Operatore.ViewName = "OperatoriCalendario";
			this.Operatore.BrowserFilter = this.Operatore_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			this.ImpostaAbilitazioneOperatore();
			this.ClientCommand.CustomCommand("SetClientCommand", this.ClientCommand);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			CalendarioAttivitaEntity entity = this.Entity;
			string property = e.Property;
			// Only Operatore and GruppoCRM are handled; a change to any other property returns
			// with no effect.
			if (property != "Operatore")
			{
				if (property != "GruppoCRM")
				{
					return;
				}
				// A non-blank group resets ScheduleID to -1 and clears the operator, so an
				// operator must be picked again after the group changes.
				if (!string.IsNullOrWhiteSpace(entity.GruppoCRM))
				{
					entity.ScheduleID = -1;
					entity.Operatore = string.Empty;
				}

				// The list is fetched even when the group is blank. Its result replaces
				// OperatoriElenco, and the selection is cleared so that checks from the previous
				// list do not remain.
				GruppoOperatoriCalendario GruppoOperatoriCalendario = AlbeTorCRM.GetGruppoOperatoriCalendario(this.mServerCommand.AlbeTor, entity.GruppoCRM);
				entity.OperatoriElenco = new ObservableList<OperatoriCalendarioCRM>();
				entity.OperatoriElenco = new ObservableList<OperatoriCalendarioCRM>(GruppoOperatoriCalendario.ListaOperatori);
				entity.OperatoriSelezionati.Clear();
			}
			else
			{
				// A blank operator sets ScheduleID to -1 instead of calling the server.
				if (!string.IsNullOrWhiteSpace(entity.Operatore))
				{
					OperatoreCalendario OperatoreCalendario = AlbeTorCRM.GetOperatore(this.mServerCommand.AlbeTor, entity.Operatore, false, true);
					entity.ScheduleID = OperatoreCalendario.ScheduleID;
				}
				else
				{
					entity.ScheduleID = -1;
				}
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			CalendarioAttivitaEntity entity = this.Entity;
			// Keeps OperatoriSelezionati free of duplicates: checking adds the ScheduleID only if
			// it is absent, and unchecking removes it. Checking the same operator twice leaves one
			// entry.
			if (e.DataSlave == "OperatoriElenco" && e.Property == "IsChecked")
			{
				if (((OperatoriCalendarioCRM)e.CurrentItem).IsChecked)
				{
					if (!entity.OperatoriSelezionati.Contains(((OperatoriCalendarioCRM)e.CurrentItem).ScheduleID))
					{
						entity.OperatoriSelezionati.Add(((OperatoriCalendarioCRM)e.CurrentItem).ScheduleID);
					}
				}
				else
				{
					entity.OperatoriSelezionati.Remove(((OperatoriCalendarioCRM)e.CurrentItem).ScheduleID);
				}
			}
			base.OnDataSlaveChanged(e);
		}

		protected override bool OnAllowAction(string action)
		{
			// The three template actions are always refused on this screen; every other action is
			// left to the base rule.
			if (action == "ShowModel" || action == "SelectTemplate" || action == "SaveTemplate")
			{
				return false;
			}
			return base.OnAllowAction(action);
		}

		protected override MessageList OnBeforeAction(string action)
		{
			// Returns an empty list, so no message from here stops any action.
			return new MessageList();
		}

		protected override void OnAction(string action)
		{
			CalendarioAttivitaEntity entity = this.Entity;
			// Only Refresh is handled; any other allowed action does nothing here.
			if (action == "Refresh")
			{
				this.mServerCommand.ExecuteAction("Refresh", entity);
			}
		}

		/// <summary>
		/// Uses the same add-if-absent and remove logic as the list handler. The cast throws if the
		/// item's Context is not an OperatoriCalendarioCRM.
		/// </summary>
		private void TreeOperatoriDescriptor_CheckedChanged(TreeItem obj)
		{
			CalendarioAttivitaEntity entity = this.Entity;
			if (obj.IsChecked)
			{
				if (!entity.OperatoriSelezionati.Contains(((OperatoriCalendarioCRM)obj.Context).ScheduleID))
				{
					entity.OperatoriSelezionati.Add(((OperatoriCalendarioCRM)obj.Context).ScheduleID);
					return;
				}
			}
			else
			{
				entity.OperatoriSelezionati.Remove(((OperatoriCalendarioCRM)obj.Context).ScheduleID);
			}
		}

		private void Operatore_BrowserFilter(BrowserFilterArg arg)
		{
			CalendarioAttivitaEntity entity = this.Entity;
			// The operator browser always lists only PRDOperai rows flagged OperatoreCalendario;
			// it narrows to the chosen group only when one is set.
			arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Operator.Equal, (object)true));
			if (!string.IsNullOrWhiteSpace(entity.GruppoCRM))
			{
				arg.Filters.Add(new DataParameter("GruppoCrm", "GruppoCrm", "PRDOperai", DataType.String, Operator.Equal, entity.GruppoCRM));
			}
		}

		private void ImpostaAbilitazioneOperatore()
		{
			CalendarioAttivitaEntity entity = this.Entity;
			// The flag is read only on data load, so editability does not follow later changes to
			// AttivitaPerAltri.
			if (entity.AttivitaPerAltri)
			{
				this.Operatore.IsReadOnly = false;
				this.GruppoCRM.IsReadOnly = false;
				this.TreeOperatoriDescriptor.IsReadOnly = false;
			}
			else
			{
				this.Operatore.IsReadOnly = true;
				this.GruppoCRM.IsReadOnly = true;
				this.TreeOperatoriDescriptor.IsReadOnly = true;
			}
		}
	}
}
