/*
 * Drives the card that defines a notes table. Choosing a table type loads that type from the
 * server and rebuilds the entity's table from it. Each grid row can open a detail window for
 * picking accounts. The detail is built from parameters the entity derives for the current row,
 * and the accounts returned when the window closes are written back to that row.
 */
using System;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
	public class NotaIntegrativaTabelleManager : UIManagerBase
	{
		protected CardCommand mServerCommand;

		#region Public Properties

		public NotaIntegrativaTabelleEntity Entity
		{
			get { return mEntity as NotaIntegrativaTabelleEntity; }
		}

		#endregion

		#region Control Descriptors

		public GridControlDescriptor RigheDescriptor { get; protected set; }

		#endregion

		#region Constructor

		public NotaIntegrativaTabelleManager()
		{
		}

		#endregion

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		#region Public Methods


		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();
			RigheDescriptor.DetailItemName = "NotaIntegrativaDettaglioConti";
			RigheDescriptor.OnDetailGetEntity = RigheDescriptor_OnDetailGetEntity;
			RigheDescriptor.OnDetailClose = RigheDescriptor_OnDetailClose;
		}

		private void RigheDescriptor_OnDetailClose(object result)
		{
			// The row is whichever grid item is current when the detail closes.
			var riga = RigheDescriptor.CurrentItem as RigaNotaIntegrativaTabelle;
			var contiSelezionati = result as NotaIntegrativaDettaglioContiOutput;
			// A result that is not a NotaIntegrativaDettaglioContiOutput, including null, leaves
			// the row untouched.
			if (contiSelezionati != null)
			{
				MessageList list = new MessageList();
				Entity.AggiornaConti(riga, contiSelezionati.RigheContiSelezionati,true);
				if (list.Count > 0)
				{
					ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), list);
				}
			}
		}
		#endregion

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			if (e.Property == "TipoTabella")
			{
				var tipoTabella = AlbeTorConsolidati.GetNotaIntegrativaTipoTabella(mServerCommand.AlbeTor, Entity.TipoTabella);

				Entity.SetTabella(tipoTabella, true);

			}
		}

		private void RigheDescriptor_OnDetailGetEntity(OpenDetailArg arg)
		{

			var currentTitolo = RigheDescriptor.CurrentItem as RigaNotaIntegrativaTabelle;
			// The detail opens only when the table type has at least one Saldo or Residuo column.
			// Otherwise a cancel message is set and no entity is fetched.
			if (Entity.NotaIntegrativaTipoTabelleEDI.Righe.Where(a => a.TipoColonna == Enum.TipoColonnaNotaIntegrativa.Saldo || a.TipoColonna == Enum.TipoColonnaNotaIntegrativa.Residuo).Count() == 0)
			{
				arg.CancelMessage = new MessageItem("Il tipo di riga non consente l'inserimento del dettaglio dei Conti");
			}

			if (arg.CancelMessage == null)
			{
				ParametriNotaIntegrativaDettaglioConti parametriInput = Entity.GeneraParametriConti(currentTitolo);
				arg.InputEntity = mServerCommand.GetEntity<NotaIntegrativaDettaglioContiEntity>("NotaIntegrativaDettaglioConti", parametriInput);
			}
		}
	}
}
