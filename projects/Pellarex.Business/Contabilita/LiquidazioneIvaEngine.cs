/*
 * Manages a VAT settlement card for one year, settlement type and period. Opening an existing card
 * loads the year's VAT parameters, the company accounting parameters and a freshly computed
 * settlement, then sets the currency and the amount labels; a new card gets only that last step.
 * Saving warns about the previous period and about linked payments, and rejects duplicates. It
 * also clears the payment link on credit settlements, and on delete it removes the global
 * margin-VAT rows of the same year and period, using the database passed to Update.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	public class LiquidazioneIvaEngine : CardEngineBase
	{
		/// <summary>
		/// Holds the database handed to Update so that the margin-VAT deletion runs on it. It is
		/// assigned only inside Update, just before CancellaIvaMargineGlobale reads it.
		/// </summary>
		private DataDB mDbUpdate;

		protected LiquidazioneIvaEngine(string item):
			base(item)
		{			
		}

		protected LiquidazioneIvaEntity Entity
		{
			get
			{
				return (LiquidazioneIvaEntity)this.mBusinessEntity;
			}
		}
		
		protected override AbstractCardEntity Read()
		{
			base.Read();
			InizializzaValori();
			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			GetParametriIva();
			// Must run before SetLiquidazioneIva, which passes GestioneAttivitaSeparate to the
			// calculation; InizializzaValori reloads the same parameters afterwards.
			GetParametriAziendaContabili();
			SetLiquidazioneIva();
			InizializzaValori();
			return Entity;
		}	
				
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);
			if (Entity.ValoriDefinitivi && !Entity.PeriodoPrecedenteDefinitivo)
			{
				messageList.Add(new MessageItem("Il periodo precedente non è stato liquidato in definitivo. La liquidazione potrebbe contenere dati non significativi", -1, MessageType.Warning));
			}
			if (Entity.LiquidazioneACredito && Entity.IdVersamento != 0)
			{
				messageList.Add(new MessageItem("La liquidazione è a credito, ma è associato un versamento. Verrà eliminata l'associazione, ma occorre eliminare il versamento dalla maschera 'Versamenti Iva'", -1, MessageType.Warning));
			}
			// The duplicate check applies only to new cards whose Anno, TipoLiquidazioneIva and
			// Periodo already match a stored settlement. It is the only error raised here; the
			// other two messages are warnings and do not block the save.
			if (Entity.EntityState == CardEntityState.Added && AlbeTorContabilita.GetLiquidazioneIva(AlbeTor, Entity.Anno, Entity.TipoLiquidazioneIva, Entity.Periodo).IsValid)
			{
				messageList.Add(new MessageItem("Esiste già una liquidazione per il periodo selezionato", -1, MessageType.Error));
			}
		}

		protected override void Update(DataDB db)
		{
			base.Update(db);
			mDbUpdate = db;
			CancellaIvaMargineGlobale();
		}
						
		protected override void PrepareUpdate()
		{			
			base.PrepareUpdate();
			// Carries out what the CheckUpdate warning announces: a credit settlement keeps no
			// payment id, while the payment record itself is left untouched.
			if (Entity.LiquidazioneACredito)
			{
				Entity.IdVersamento = 0;
			}			
		}
			
		private void InizializzaValori()
		{
			GetParametriAziendaContabili();
			Entity.SetValutaBase(AlbeTorCommon.GetValuta(AlbeTor));
			Entity.AggiornaLabelImporti();
		}

		private void GetParametriAziendaContabili()
		{
			ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			// When the parameters are not valid, the entity keeps its previous threshold, interest
			// percentage and separate-activities flag.
			if (parametri.IsValid)
			{
				Entity.ImportoSogliaMinima = parametri.ImportoLiquidazioneMinimaIVA;
				Entity.PercentualeInteressiTrimestrali = parametri.PercentualeMaggiorazioneIVATrimestrale;
				Entity.GestioneAttivitaSeparate = parametri.AttivitaSeparate;
			}
		}

		protected void GetParametriIva()
		{
			ParametriIva parametri = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno);
			if (parametri.IsValid)
			{
				Entity.CreditoAnnoPrecedente = parametri.CreditoAnnoPrecedente;
			}
			else
			{
				// A year without parameters does not stop the read: the message is attached to the
				// Anno field, and CreditoAnnoPrecedente stays unchanged.
				Entity.Messaggi.Add(new MessageItem("Non sono stati definiti i parametri per l'anno", -1, "Anno"));
			}
		}

		protected void SetLiquidazioneIva()
		{
			LiquidazioneIva liquidazioneIva = AlbeTorContabilita.GetLiquidazioneIva(AlbeTor, Entity.Anno, Entity.TipoLiquidazioneIva, Entity.Periodo, TipoCalcoloLiquidazione.DaLiquidare, Entity.GestioneAttivitaSeparate);
			Entity.SetLiquidazioneIva(liquidazioneIva);
		}

		private void CancellaIvaMargineGlobale()
		{
			// Rows are deleted only when the card itself is being deleted, the margin-VAT module
			// is licensed and activities are not managed separately; the year and period are
			// passed as command parameters.
			if (Entity.EntityState == CardEntityState.Deleted 
				&& LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine)
				&& !Entity.GestioneAttivitaSeparate)
			{
				StringBuilder sb = new StringBuilder();
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("@anno", DataType.Int, Entity.Anno));
				parameters.Add(new DataParameter("@periodo", DataType.Int, Entity.Periodo));
				sb.Append("DELETE FROM COGIvaMargineGlobale WHERE Anno = @anno AND Periodo = @periodo");		
				mDbUpdate.ExecuteCommand(sb.ToString(), parameters);
			}
		}
	}
}
