/*
 * Manages the annual VAT liquidation card. It recomputes the entity when the compensated, refund,
 * carried-over or other-credit amounts change, and it keeps the displayed totals as absolute
 * values of their signed sources. The other-credits descriptor is editable only when
 * LiquidazioneACredito is true and the values are not definitive. A change to a non-zero Anno
 * triggers a data recalculation, and opening the card for Modify warns when the values are not
 * definitive.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// Manager dell'entity {LiquidazioneIvaAnnualeEntity}.
	/// </summary>
	public class LiquidazioneIvaAnnualeManager : LiquidazioneIvaBaseManager
	{
		#region Constructors

		public LiquidazioneIvaAnnualeManager()
		{ }

		#endregion Constructors

		#region Public "Entity" property
		/// <summary>
		/// Ottiene l'entity come {LiquidazioneIvaAnnualeEntity}.
		/// </summary>
		public LiquidazioneIvaAnnualeEntity Entity
		{
			get
			{
				return (LiquidazioneIvaAnnualeEntity)mEntity;
			}
		}
		#endregion Public "Entity" property

		#region Public properties
		/// <summary>
		/// Descrittore controllo per il valore degli altri crediti che servono per l'azzeramento della liquidazione.
		/// </summary>
		public ControlDescriptor ValoriModificabiliCredito
		{
			get;
			protected set;
		}
		#endregion Public properties

		#region Event handling
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			
			switch(e.Property)
			{
				case nameof(LiquidazioneIvaAnnualeEntity.ImportoCompensato):
				case nameof(LiquidazioneIvaAnnualeEntity.ImportoRimborso):
				{
					// Recomputes only while refund plus compensated does not exceed the negated
					// partial total. With TotaleParzialeAnnuale at -500, 200+300=500 recomputes,
					// but 200+400=600 leaves the amounts unchanged.
					if ((Entity.ImportoRimborso + Entity.ImportoCompensato) <= -Entity.TotaleParzialeAnnuale)
					{
						Entity.RicalcolaImportiIva();
					}

					break;
				}
				case nameof(LiquidazioneIvaAnnualeEntity.RiportoPeriodoPrecedenteVisualizzato):

					Entity.RicalcolaImportiIva();

					break;

				case nameof(LiquidazioneIvaAnnualeEntity.SaldoLiquidazioneAnnuale):
					
					// The displayed field holds the magnitude while the sign stays in the source
					// property; for example, -320 is shown as 320.
					Entity.SaldoLiquidazioneAnnualeVisualizzato = Math.Abs(Entity.SaldoLiquidazioneAnnuale);
					break;

				case nameof(LiquidazioneIvaAnnualeEntity.TotaleParzialeAnnuale):
					
					Entity.TotaleParzialeAnnualeVisualizzato = Math.Abs(Entity.TotaleParzialeAnnuale);
					break;

				case nameof(LiquidazioneIvaAnnualeEntity.AltriCreditiVisualizzato):

					// The sign is inverted before recomputing: a displayed 80 stores AltriCrediti
					// as -80.
					Entity.AltriCrediti = -Entity.AltriCreditiVisualizzato;
					Entity.RicalcolaImportiIva();

					break;
			}
		}
		#endregion Event handling
		protected override void GestisciControlDescriptor()
		{
			base.GestisciControlDescriptor();

			if (Entity.ValoriDefinitivi)
			{
				ValoriModificabiliCredito.IsReadOnly = true;
			}
			else
			{

				// When the values are not definitive, the descriptor follows LiquidazioneACredito;
				// definitive values lock it in every case.
				ValoriModificabiliCredito.IsReadOnly = !Entity.LiquidazioneACredito;
			}
		}
		protected override void OnDataChangedAnno()
		{
			base.OnDataChangedAnno();
			if (Entity.Anno != 0)
			{
				RicalcolaLiquidazione(TipoCalcoloLiquidazione.Dati);
			}
		}
		/// <summary>
		/// Apre la maschera dei versamenti.
		/// </summary>
		protected override ImpostazioniLiquidazione ApriMascheraVersamenti()
		{
			// Same settings as the acconto manager, except that the amount passed is
			// SaldoLiquidazioneAnnuale.
			return new ImpostazioniLiquidazione(Entity.Anno, Entity.Periodo, Entity.Periodo, false, Entity.SaldoLiquidazioneAnnuale, Entity.Interessi);
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			switch(action)
			{
				case "Modify":

					if(!Entity.ValoriDefinitivi)
					{
						base.ClientCommand.ShowUserMessage(new TextItem("Esiste una liquidazione non definitiva, i dati visualizzati potrebbero non essere aggiornati. Eseguire il ricalcolo.", -1));
					}
					break;
			}
		}
	}
}
