/*
 * Report filter form for expiring lots or serial numbers. On load it hides stock type 7, chooses
 * the Articolo and Dettaglio lookup views from TipoDettaglio, and shows a warning if
 * MagazzinoDaAggiornare is set. Changing DataRegistrazione loads the Esercizio for that date into
 * the entity and repeats the warning check. Dettaglio's browser filter, installed in OnInit,
 * restricts details to one article when the range bounds coincide.
 */
namespace Pellarex.Magazzino
{
	using System;
	using System.Collections.Generic;
	using Pellarex.EstroAF;
	using Pellarex.Common;

	public class LottiMatricoleInScadenzaManager : CategorieArticoliRptManager
	{
		/// <summary>
		/// Created in OnInit. Its AlbeTor serves the Esercizio lookup when DataRegistrazione
		/// changes.
		/// </summary>
		protected ReportCommand mServerCommand;

		public LottiMatricoleInScadenzaEntity Entity
		{
			get { return (LottiMatricoleInScadenzaEntity)mEntity; }
		}

		public CodeControlDescriptor Articolo { get; protected set; }
		public CodeControlDescriptor Dettaglio { get; protected set; }
		public ComboControlDescriptor TipoGiacenza { get; protected set; }

		public LottiMatricoleInScadenzaManager() : base()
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
			// Stock type value 7 is removed from the choices offered by TipoGiacenza.
			TipoGiacenza.HiddenValues.Add(7);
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

			CheckMagazzinoDaAggiornare();
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList lMessageList = null;
			switch (action)
			{
				case "Print":
				case "Preview":

					return lMessageList;
			}
			return null;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "DataRegistrazione":
					// The Esercizio for the new date is stored in the entity before the warning
					// check runs against the updated entity.
					Esercizio lEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
					Entity.SetEsercizio(lEsercizio);
					CheckMagazzinoDaAggiornare();
					break;
			}
		}

		private void Dettaglio_BrowserFilter(BrowserFilterArg arg)
		{
			// Equal, non-empty bounds add a CodArt filter equal to ArticoloDa. Otherwise an
			// equivalent parameter is passed to Remove, so no article restriction is added.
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

		private void CheckMagazzinoDaAggiornare()
		{
			// This is only a warning: the message is shown, and loading or the data change goes
			// on.
			if (Entity.MagazzinoDaAggiornare)
			{
				MessageList lMessageList = new MessageList();
				lMessageList.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, EstroAF.MessageType.Warning));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), lMessageList);
			}
		}

	}
}
