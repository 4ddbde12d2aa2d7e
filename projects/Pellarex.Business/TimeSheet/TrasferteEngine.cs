/*
 * Card engine for trips. Each read path sets the document numbering: new cards, copies and
 * templates call SetNumerazioneDocumento with true, while loaded trips call it with false. New
 * cards and copies also reset the document date to the application date. CheckUpdate requires
 * dates for at least one leg and flags hours entered on a leg without dates. Saving a new trip
 * then records its number on the numbering series through the same db passed to Update.
 */
using System.Data;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System;

namespace Pellarex.TimeSheet
{
	public class TrasferteEngine : CardEngineBase
	{
		#region Costruttori

		protected TrasferteEngine(string item) : base(item)
		{
		}

		#endregion

		#region Proprietà

		public TrasferteEntity Entity => (TrasferteEntity)mBusinessEntity;

		#endregion

		#region Operazioni sui dati

		/// <summary>
		/// All four leg dates and the document date default to the application date. DataDocumento
		/// and Classe are set before the numbering lookup, which uses both.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			base.Read();

			Entity.DataInizioAndata = UserContext.Current.DataApplicazione;
			Entity.DataFineAndata = UserContext.Current.DataApplicazione;
			Entity.DataInizioRitorno = UserContext.Current.DataApplicazione;
			Entity.DataFineRitorno = UserContext.Current.DataApplicazione;
			Entity.SetParametriAziendaTimeSheet(AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor));
			Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
			Entity.DataDocumento = UserContext.Current.DataApplicazione;
			Entity.Classe = Entity.ParametriAziendaTimesheetEDI.ClasseTrasfertaDefault;
			// With no default trip class, no numbering is looked up and TipologiaAnagrafica is not
			// set here.
			if (!string.IsNullOrEmpty(Entity.Classe))
			{
				NumerazioneDocumento numerazioneDocumento = null;

				numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, Enum.TipoRegistro.DocumentiGestionali, Entity.Classe);
				Entity.TipologiaAnagrafica = Enum.TipoAnagrafica.Risorsa;
				Entity.SetNumerazioneDocumento(numerazioneDocumento, true);
			}

			return Entity;
		}

		/// <summary>
		/// For a loaded trip, the numbering follows the stored type, date, family and class, and is
		/// applied with the flag false.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
			var numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, Enum.TipoRegistro.DocumentiGestionali, Entity.Classe);
			Entity.SetNumerazioneDocumento(numerazioneDocumento, false);

			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);

			// The copy takes today's application date before the numbering lookup, so the series
			// is chosen for the new date and not the source's.
			Entity.DataDocumento = UserContext.Current.DataApplicazione;
			NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, Enum.TipoRegistro.DocumentiGestionali, Entity.Classe);
			Entity.SetNumerazioneDocumento(numerazioneDocumento, true);

			//Impostare le date a null serve a non aggiungere le righe di viaggio

			Entity.DataInizioAndata = Entity.DataFineAndata = Entity.DataInizioRitorno = Entity.DataFineRitorno = DBHelper.NullDateValue;
			// The chained assignment sets all four hour fields and both km fields to 0, so no
			// travel times or distances carry over from the source trip.
			Entity.OraArrivoAndata = Entity.OraArrivoRitorno = Entity.OraPartenzaAndata = Entity.OraPartenzaRitorno =
			Entity.KMAndataDaFatturare = Entity.KMRitornoDaFatturare = 0;
			return Entity;
		}

		/// <summary>
		/// A template-based card gets numbering for the template's type, date, family and class,
		/// applied with the flag true.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, Enum.TipoRegistro.DocumentiGestionali, Entity.Classe);
			Entity.SetNumerazioneDocumento(numerazioneDocumento, true);

			return Entity;
		}

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Only the case where all four dates are null is a plain message. The per-leg checks
			// below run only when at least one date is present.
			if (DBHelper.IsNullDate(Entity.DataInizioAndata)
				&& DBHelper.IsNullDate(Entity.DataFineAndata)
				&& DBHelper.IsNullDate(Entity.DataInizioRitorno)
				&& DBHelper.IsNullDate(Entity.DataFineRitorno))
			{
				messageList.Add(new MessageItem("Per procedere con il salvataggio è necessario inserire le date di almeno un viaggio tra andata e ritorno."));
			}
			else
			{
				// A leg counts as missing only when both its start and end dates are null. If
				// return dates are null and both return hours are 0, only the Info message is
				// added. If either return hour is non-zero, a plain message is added instead.
				if (DBHelper.IsNullDate(Entity.DataInizioRitorno) && DBHelper.IsNullDate(Entity.DataFineRitorno))
				{
					if (Entity.OraPartenzaRitorno != 0 || Entity.OraArrivoRitorno != 0)
					{
						messageList.Add(new MessageItem("Non sono state compilate le date relative al viaggio di ritorno, ma sono state compilate le Ore di viaggio di Ritorno."));
					}
					else
					{
						messageList.Add(new MessageItem("Non sono state compilate le date relative al viaggio di Ritorno.", -1, MessageType.Info));
					}
				}

				// The outbound leg follows the same rule. If the outbound dates are null but
				// OraPartenzaAndata is 2, the plain message about outbound hours is added.
				if (DBHelper.IsNullDate(Entity.DataInizioAndata) && DBHelper.IsNullDate(Entity.DataFineAndata))
				{
					if (Entity.OraPartenzaAndata != 0 || Entity.OraArrivoAndata != 0)
					{
						messageList.Add(new MessageItem("Non sono state compilate le date relative al viaggio di Andata, ma sono state compilate le Ore di viaggio di Andata."));
					}
					else
					{
						messageList.Add(new MessageItem("Non sono state compilate le date relative al viaggio di Andata.", -1, MessageType.Info));
					}
				}
			}
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();

		}

		/// <summary>
		/// The numbering series is touched only when a new trip is saved, not on edits.
		/// </summary>
		protected override void Update(DataDB db)
		{
			base.Update(db);

			if (Entity.EntityState == CardEntityState.Added)
			{
				Update_Added(db);
			}
		}

		/// <summary>
		/// Passes the trip's NumeroDocumento to SetProssimoNumero on the numbering data layer. The
		/// series is identified by type, family, date, register and class, matching the lookups
		/// made when the card was read, and the same db that base.Update used is passed through.
		/// </summary>
		private void Update_Added(DataDB db)
		{
			Logger.StartTime(null, mItemName);

			{
				var numerazioneDocumentoDataLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
				numerazioneDocumentoDataLayer.SetProssimoNumero(db, Entity.TipoDocumento, Entity.TipoFamiglia, Entity.DataDocumento, Enum.TipoRegistro.DocumentiGestionali, Entity.Classe, Entity.NumeroDocumento);
			}
		}
		#endregion

	}
}
