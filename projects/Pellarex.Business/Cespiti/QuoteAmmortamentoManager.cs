/*
 * Drives a modal dialog that edits one year's depreciation quotas of an asset. There are two quota
 * sets: either fiscal or financial, chosen by Parametri.TipoAmmortamento, plus a civil-law set.
 * Changes to the year or the suspended flag go through OnDataChanged, which reloads or
 * recalculates quotas through named server actions and then reapplies field locks in AbilitaCampi.
 * Edits inside a quota set go through OnDataSlaveChanged, which keeps percentage, amount, day
 * count and end-of-useful-life date consistent locally. The "Ok" action packs the three sets and
 * the definitive flag into Entity.Result; "Cancel" sets nothing.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Cespiti
{
	public class QuoteAmmortamentoManager : UIManagerBase
	{
		#region Members & Property Private
		/// <summary>
		/// Created in OnInit, so every server read, recalculation and AlbeTor lookup below needs
		/// OnInit to have run first.
		/// </summary>
		protected ModalCommand mServerCommand;
		public QuoteAmmortamentoEntity Entity
		{
			get
			{
				return ( QuoteAmmortamentoEntity ) mEntity;
			}
		}
		/// <summary>
		/// Descriptors whose read-only state is written only by AbilitaCampi. Controlli is locked
		/// by fiscal suspension or a disabled fiscal mode, and ControlliFinanziario by the
		/// financial equivalents.
		/// </summary>
		public ControlDescriptor Controlli { get; protected set; }
		public ControlDescriptor ControlliFinanziario { get; protected set; }
		public ControlDescriptor Civilistico { get; protected set; }
		public ControlDescriptor VitaUtile { get; protected set; }
		public ControlDescriptor DataVitaUtileCorrente { get; protected set; }
		public ControlDescriptor Percentuale { get; protected set; }
		public ControlDescriptor Esercizio { get; protected set; }
		public ControlDescriptor Sospeso { get; protected set; }
		#endregion

		#region Inherited Methods
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}
		protected override void OnDataLoaded()
		{
			// The locks depend on the loaded entity, so AbilitaCampi runs only after the base
			// load.
			base.OnDataLoaded();
			AbilitaCampi();
		}
		protected override void OnDataChanged( DataChangedEventArgs e )
		{
			switch ( e.Property )
			{
				case "Esercizio":
					// Parametri.Esercizio is updated before the reads, because the server actions
					// receive the whole Entity including Parametri. AbilitaCampi also compares
					// this value against EsercizioFineVitaUtile.
					Entity.Parametri.Esercizio = Entity.Esercizio;
					// Of the fiscal and financial reads, only the one matching TipoAmmortamento
					// calls the server; the civil read always does.
					LeggiQuoteAmmortamentoFiscali();
					LeggiQuoteAmmortamentoFinanziarie();
					LeggiQuoteAmmortamentoCivilistiche();
					// The lost quota is recomputed only after all three sets have been replaced
					// for the new year.
					Entity.CalcolaQuotaPersa();
					AbilitaCampi();
					break;
				case "AmmortamentoSospeso":
					// The flag is copied only into the set selected by TipoAmmortamento; the other
					// set keeps its own flag.
					if ( Entity.Parametri.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale )
						Entity.QuoteFiscali.AmmortamentoSospeso = Entity.AmmortamentoSospeso;
					else
						Entity.QuoteFinanziarie.AmmortamentoSospeso = Entity.AmmortamentoSospeso;

					if ( Entity.AmmortamentoSospeso )
					{
						if ( Entity.Parametri.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale )
							Entity.QuoteFiscali.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
						else
							Entity.QuoteFinanziarie.TipologiaAmmortamento = TipoAmmortamento.Nessuno;

						// The civil set is marked suspended only when separate civil depreciation
						// is enabled.
						if ( Entity.Parametri.AbilitaAmmtoCivilistico )
						{
							Entity.QuoteCivilistiche.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
							Entity.QuoteCivilistiche.AmmortamentoCivilisticoSospeso= true;
						}	
						// All amounts, percentages and the day count are zeroed after the
						// depreciation types are set to Nessuno.
						AzzeraValori();
					}
					else
					{
						// Resuming asks the server to recalculate the active set, so the values
						// zeroed earlier are rebuilt rather than restored.
						if ( Entity.Parametri.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale )
							RicalcolaQuoteAmmortamentoFiscali();
						else
							RicalcolaQuoteAmmortamentoFinanziarie();
						// The civil suspended flag is cleared unconditionally and before the civil
						// recalculation, which receives the Entity with the flag already off.
						Entity.QuoteCivilistiche.AmmortamentoCivilisticoSospeso= false;
						RicalcolaQuoteAmmortamentoCivilistiche();
						Entity.CalcolaQuotaPersa();
					}
					// Called in both branches, because the fiscal and financial locks depend on
					// the suspended flags just changed.
					AbilitaCampi();
					break;
				default:
					base.OnDataChanged( e );
					break;
			};

		}

		protected override void OnDataSlaveChanged( DataSlaveChangedEventArgs e )
		{
			// Both the exchange data and the civil set's year are fetched up front for every slave
			// change, even when the branch does not use them.
			Cambio cambio = AlbeTorCommon.GetCambio( mServerCommand.AlbeTor );
			Esercizio esercizio = AlbeTorCommon.GetEsercizio( mServerCommand.AlbeTor , Entity.QuoteCivilistiche.Esercizio );

			switch ( e.Property )
			{
				case "PercentualeFiscale":
					// A percentage that passes the check gives an amount equal to that percentage
					// of the displayed historical cost. Otherwise the amount is capped at the
					// fiscal residual value, and the percentage is derived back from that capped
					// amount.
					if ( UtilityCespiti.PercentualeOk( Entity.QuoteFiscali.PercentualeFiscale, Entity.QuoteFiscali.CostoStoricoVisualizzato, Entity.QuoteFiscali.ValoreResiduoFiscale, cambio ) )
					{
						Entity.QuoteFiscali.QuotaAmmortamentoOrdinario = cambio.ValutaBase.CalcolaPercentuale( Entity.QuoteFiscali.CostoStoricoVisualizzato, Entity.QuoteFiscali.PercentualeFiscale );
					}
					else
					{
						Entity.QuoteFiscali.QuotaAmmortamentoOrdinario = Entity.QuoteFiscali.ValoreResiduoFiscale;
						Entity.QuoteFiscali.PercentualeFiscale = UtilityCespiti.CalcolaPercentuale( Entity.QuoteFiscali.ValoreResiduoFiscale, Entity.QuoteFiscali.CostoStoricoVisualizzato );
					}
					Entity.CalcolaQuotaPersa();
					// Any manual edit of a quota marks its depreciation type as Amministrativo.
					Entity.QuoteFiscali.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
					// Without separate civil depreciation, the civil percentage simply follows the
					// fiscal one.
					if ( !Entity.Parametri.AbilitaAmmtoCivilistico )
						Entity.QuoteCivilistiche.PercentualeCivilistica = Entity.QuoteFiscali.PercentualeFiscale;
					break;
				case "PercentualeCivilistica":
					if ( UtilityCespiti.PercentualeOk( Entity.QuoteCivilistiche.PercentualeCivilistica, Entity.QuoteCivilistiche.CostoStoricoCivilistico, Entity.QuoteCivilistiche.ValoreResiduoCivilistico, cambio ) )
					{
						Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = cambio.ValutaBase.CalcolaPercentuale( Entity.QuoteCivilistiche.CostoStoricoCivilistico, Entity.QuoteCivilistiche.PercentualeCivilistica );
					}
					else
					{
						Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = Entity.QuoteCivilistiche.ValoreResiduoCivilistico;
						Entity.QuoteCivilistiche.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale( Entity.QuoteCivilistiche.ValoreResiduoCivilistico, Entity.QuoteCivilistiche.CostoStoricoCivilistico );
					}
					Entity.CalcolaQuotaPersa();
					Entity.QuoteCivilistiche.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
					break;
				case "DataFineVitaUtileCorrente":
					// A cleared date stops the branch and leaves all civil values unchanged.
					if ( DBHelper.IsNullDate( Entity.QuoteCivilistiche.DataFineVitaUtileCorrente ) )
						break;
					Entity.QuoteCivilistiche.NrGGEsercizio = UtilityCespiti.CalcolaGiorniVitaUtile( Entity.QuoteCivilistiche.Esercizio, Entity.Parametri.DateInizioVitaUtile, Entity.QuoteCivilistiche.DataFineVitaUtileCorrente, esercizio );
					// The product is zero when either factor is zero, which avoids dividing by a
					// zero duration. Example: cost 36,500, DurataVitaUtile 3,650 and 365 days give
					// 36,500 / 3,650 × 365 = 3,650, then rounded in the base currency.
					if ( Entity.Parametri.DurataVitaUtile * Entity.QuoteCivilistiche.NrGGEsercizio != 0 )
					{
						Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = cambio.ValutaBase.Arrotonda( ( Entity.QuoteCivilistiche.CostoStoricoCivilistico / ( decimal ) Entity.Parametri.DurataVitaUtile ) * ( decimal ) Entity.QuoteCivilistiche.NrGGEsercizio );
					}
					else
						Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = decimal.Zero;
					Entity.QuoteCivilistiche.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale( Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica, Entity.QuoteCivilistiche.CostoStoricoCivilistico );
					Entity.CalcolaQuotaPersa();
					Entity.QuoteCivilistiche.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
					// The year containing the new end date becomes EsercizioFineVitaUtile only
					// when the lookup is valid; otherwise the previous value stays.
					Esercizio esercizioricercato = AlbeTorCommon.GetEsercizio( mServerCommand.AlbeTor , Entity.QuoteCivilistiche.DataFineVitaUtileCorrente );
					if ( esercizioricercato.IsValid )
						Entity.EsercizioFineVitaUtile = esercizioricercato.CodiceEsercizio;
					break;
				case "NrGGEsercizio":
					OnDataSlaveChanged_NrGGEsercizio( cambio );
					break;
				case "QuotaAmmortamentoCivilistica":
					// The new civil quota is accepted only if it is above zero, within the civil
					// residual value and not below the fiscal quota (see QuoteAmmortamentoOk). Any
					// rejected value is replaced by e.OldValue cast to decimal.
					if ( Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica > decimal.Zero
						&& Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica <= Entity.QuoteCivilistiche.ValoreResiduoCivilistico
						&& QuoteAmmortamentoOk() )
					{
						// Under useful-life management the day count and end date are derived back
						// from the amount, with the end date fetched from the server.
						if ( Entity.Parametri.GestitoAVitaUtile )
						{
							Entity.QuoteCivilistiche.NrGGEsercizio = ( short ) UtilityCespiti.CalcolaGiorniVitaUtile
								( Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica, Entity.QuoteCivilistiche.CostoStoricoCivilistico, Entity.Parametri.DurataVitaUtile );

							Entity.QuoteCivilistiche.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
							CalcolaDataFineVitaUtileCorrente();
						}
						RicalcolaPercentualeAmmortamento( false );

						Entity.CalcolaQuotaPersa();

						// Days above 366 are capped at 366. The amount is then rebuilt from the
						// capped days, which overrides the user's amount, and a message is shown.
						// Example: a quota implying 400 days becomes cost / DurataVitaUtile × 366.
						if ( Entity.QuoteCivilistiche.NrGGEsercizio > 366 )
						{
							Entity.QuoteCivilistiche.NrGGEsercizio = ( short ) 366;
							OnDataSlaveChanged_NrGGEsercizio( cambio );
							ClientCommand.ShowUserMessage( new MessageItem( "Non è possibile specificare un valore civilistico che supera i 366 giorni dell'esercizio." , MessageItem.NULL_ID ) );
						}

					}
					else
						Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = ( decimal ) e.OldValue;

					break;
				case "QuotaAmmortamentoOrdinario":
					if ( Entity.QuoteFiscali.QuotaAmmortamentoOrdinario > decimal.Zero
						&& Entity.QuoteFiscali.QuotaAmmortamentoOrdinario <= Entity.QuoteFiscali.ValoreResiduoFiscale
						&& QuoteAmmortamentoOk() )
					{
						RicalcolaPercentualeAmmortamento( true );
						Entity.CalcolaQuotaPersa();
					}
					else
						Entity.QuoteFiscali.QuotaAmmortamentoOrdinario = ( decimal ) e.OldValue;

					// This runs after both acceptance and revert, so without separate civil
					// depreciation the civil quota always ends equal to the fiscal quota.
					if ( !Entity.Parametri.AbilitaAmmtoCivilistico )
						Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = Entity.QuoteFiscali.QuotaAmmortamentoOrdinario;
					break;
				case "QuotaAmmortamentoFinanziario":
					// Financial quotas are checked only against zero and the financial residual
					// value; no percentage is recalculated.
					if ( Entity.QuoteFinanziarie.QuotaAmmortamentoFinanziario > decimal.Zero
						&& Entity.QuoteFinanziarie.QuotaAmmortamentoFinanziario <= Entity.QuoteFinanziarie.ValoreResiduoFinanziario )
					{
						Entity.QuoteFinanziarie.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
					}
					else
						Entity.QuoteFinanziarie.QuotaAmmortamentoFinanziario = ( decimal ) e.OldValue;

					break;
				default:
					base.OnDataSlaveChanged( e );
					break;
			}
		}
		protected override void OnAction( string action )
		{
			switch ( action )
			{
				case "Ok":
					// Every branch builds the same Result. A prompt appears only when civil
					// depreciation is enabled and the fiscal quota exceeds the civil one;
					// answering No leaves Result unset and keeps the dialog's values.
					if ( Entity.Parametri.AbilitaAmmtoCivilistico )
					{
						if ( Entity.QuoteFiscali.QuotaAmmortamentoOrdinario > Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica )
						{
							if ( ClientCommand.ShowUserMessage( new TextItem( "L'ammortamento civilistico è inferiore a quello fiscale.\n La differenza non potrà essere detratta. Si vuole continuare?" , MessageItem.NULL_ID ) , UserMessageButton.YesNo ) == UserMessageResult.No )
								break;
							Entity.Result = new QuoteAmmortamentoResult( Entity.QuoteFiscali , Entity.QuoteFinanziarie , Entity.QuoteCivilistiche , Entity.AmmortamentoDefinitivo );
						}
						else
							Entity.Result = new QuoteAmmortamentoResult( Entity.QuoteFiscali , Entity.QuoteFinanziarie , Entity.QuoteCivilistiche , Entity.AmmortamentoDefinitivo );
					}
					else
						Entity.Result = new QuoteAmmortamentoResult( Entity.QuoteFiscali , Entity.QuoteFinanziarie , Entity.QuoteCivilistiche , Entity.AmmortamentoDefinitivo );
					break;
				// Cancel produces no Result.
				case "Cancel":
					break;
			}
		}

		#endregion

		#region Utility Private

		/// <summary>
		/// Shared by day-count edits and by the 366-day cap. It fetches the end date from the
		/// server first, then sets amount = rounded cost / DurataVitaUtile × days, and derives the
		/// percentage from that amount.
		/// </summary>
		private void OnDataSlaveChanged_NrGGEsercizio( Cambio cambio )
		{
			CalcolaDataFineVitaUtileCorrente();
			Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = cambio.ValutaBase.Arrotonda( ( Entity.QuoteCivilistiche.CostoStoricoCivilistico / ( decimal ) Entity.Parametri.DurataVitaUtile ) * ( decimal ) Entity.QuoteCivilistiche.NrGGEsercizio );
			Entity.QuoteCivilistiche.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale( Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica , Entity.QuoteCivilistiche.CostoStoricoCivilistico );
			Entity.CalcolaQuotaPersa();
			Entity.QuoteCivilistiche.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
		}

		/// <summary>
		/// Fails only when civil depreciation is enabled and the civil quota is below the fiscal
		/// one. For example, civil 800 against fiscal 1,000 fails, and both civil and fiscal edits
		/// are then rejected.
		/// </summary>
		private bool QuoteAmmortamentoOk()
		{
			if ( Entity.Parametri.AbilitaAmmtoCivilistico && Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica < Entity.QuoteFiscali.QuotaAmmortamentoOrdinario )
				return false;
			return true;
		}

		/// <summary>
		/// Zeroes all three sets inside RunWithoutNotification. The depreciation types and the
		/// suspended flags are left as the caller set them.
		/// </summary>
		private void AzzeraValori()
		{
			RunWithoutNotification( ( ) =>
			{
				Entity.QuoteFiscali.PercentualeFiscale = decimal.Zero;
				Entity.QuoteFiscali.QuotaAmmortamentoOrdinario = decimal.Zero;
				Entity.QuoteCivilistiche.PercentualeCivilistica = decimal.Zero;
				Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica = decimal.Zero;
				Entity.QuoteCivilistiche.NrGGEsercizio = ( short ) 0;
				Entity.QuoteFinanziarie.QuotaAmmortamentoFinanziario = decimal.Zero;
			} );
		}

		private void LeggiQuoteAmmortamentoFiscali()
		{
			// Returns without a server call unless the fiscal mode is active; the financial read
			// below mirrors this guard.
			if ( Entity.Parametri.TipoAmmortamento != TipoAmmortamentoFiscaleFinanziario.Fiscale )
				return;
			QuoteAmmortamentoResult result = mServerCommand.ExecuteAction( "ReadFiscali" , Entity ) as QuoteAmmortamentoResult;
			Entity.ImpostaQuoteAmmortamentoFiscali( result.QuoteFiscali , result.AmmortamentoDefinitivo );
		}

		private void LeggiQuoteAmmortamentoFinanziarie()
		{
			if ( Entity.Parametri.TipoAmmortamento != TipoAmmortamentoFiscaleFinanziario.Finanziario )
				return;
			QuoteAmmortamentoResult result = mServerCommand.ExecuteAction( "ReadFinanziarie" , Entity ) as QuoteAmmortamentoResult;
			Entity.ImpostaQuoteAmmortamentoFinanziarie( result.QuoteFinanziarie , result.AmmortamentoDefinitivo );
		}

		private void LeggiQuoteAmmortamentoCivilistiche()
		{
			// The civil set is read on every year change, whatever the TipoAmmortamento.
			QuoteAmmortamentoResult result = mServerCommand.ExecuteAction( "ReadCivilistiche" , Entity ) as QuoteAmmortamentoResult;
			Entity.ImpostaQuoteAmmortamentoCivilistiche( result.QuoteCivilistiche , result.AmmortamentoDefinitivo );
		}

		private void RicalcolaQuoteAmmortamentoFiscali()
		{
			// The Ricalcola helpers store their result through SetQuoteEsercizio methods, while
			// the Leggi helpers store theirs through Imposta methods.
			QuoteAmmortamentoResult result = mServerCommand.ExecuteAction( "RicalcolaFiscali" , Entity ) as QuoteAmmortamentoResult;
			Entity.SetQuoteEsercizioFiscali( result.QuoteFiscali , result.AmmortamentoDefinitivo );
		}

		private void RicalcolaQuoteAmmortamentoFinanziarie()
		{
			QuoteAmmortamentoResult result = mServerCommand.ExecuteAction( "RicalcolaFinanziarie" , Entity ) as QuoteAmmortamentoResult;
			Entity.SetQuoteEsercizioFinanziarie( result.QuoteFinanziarie , result.AmmortamentoDefinitivo );
		}

		private void RicalcolaQuoteAmmortamentoCivilistiche()
		{
			QuoteAmmortamentoResult result = mServerCommand.ExecuteAction( "RicalcolaCivilistiche" , Entity ) as QuoteAmmortamentoResult;
			Entity.SetQuoteEsercizioCivilistiche( result.QuoteCivilistiche , result.AmmortamentoDefinitivo );
		}

		private void CalcolaDataFineVitaUtileCorrente()
		{
			// The server returns a generic result, and the date is read from it under the key
			// "DataFineVitaUtile".
			ResultEntity result = mServerCommand.ExecuteAction( "CalcolaDataFineVitaUtile" , Entity );
			Entity.QuoteCivilistiche.DataFineVitaUtileCorrente = result.Data.Get<DateTime>( "DataFineVitaUtile" );
		}

		/// <summary>
		/// Derives the percentage from the current amount and historical cost of the chosen set and
		/// marks the set as Amministrativo.
		/// </summary>
		private void RicalcolaPercentualeAmmortamento( bool fiscale )
		{
			Decimal percentuale = Decimal.Zero;
			if ( fiscale )
			{
				percentuale = UtilityCespiti.CalcolaPercentuale( Entity.QuoteFiscali.QuotaAmmortamentoOrdinario , Entity.QuoteFiscali.CostoStoricoVisualizzato );
				Entity.QuoteFiscali.PercentualeFiscale = percentuale;
				Entity.QuoteFiscali.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
				// The set is assigned back to its own property after the field changes, passing it
				// through the Entity's setter again.
				Entity.QuoteFiscali = Entity.QuoteFiscali;
			}
			else
			{
				percentuale = UtilityCespiti.CalcolaPercentuale( Entity.QuoteCivilistiche.QuotaAmmortamentoCivilistica , Entity.QuoteCivilistiche.CostoStoricoCivilistico );
				Entity.QuoteCivilistiche.PercentualeCivilistica = percentuale;
				Entity.QuoteCivilistiche.TipologiaAmmortamento = TipoAmmortamento.Amministrativo;
				Entity.QuoteCivilistiche = Entity.QuoteCivilistiche;
			}
		}

		private void AbilitaCampi()
		{
			// The year is locked whenever the dialog was opened from the quota-determination flow,
			// even for definitive depreciation.
			Esercizio.IsReadOnly = Entity.Parametri.DaDeterminazioneQuote;
			// Definitive depreciation locks every quota field, including the suspend switch.
			if ( Entity.AmmortamentoDefinitivo )
			{
				Controlli.IsReadOnly = true;
				ControlliFinanziario.IsReadOnly = true;
				Civilistico.IsReadOnly = true;
				VitaUtile.IsReadOnly = true;
				Percentuale.IsReadOnly = true;
				DataVitaUtileCorrente.IsReadOnly = true;
				Sospeso.IsReadOnly = true;
			}
			else
			{
				Sospeso.IsReadOnly = false;
				// A disabled mode or a suspended set locks its own controls.
				Controlli.IsReadOnly = Entity.QuoteFiscali.AmmortamentoSospeso || !Entity.Parametri.AbilitaFiscale;
				ControlliFinanziario.IsReadOnly = Entity.QuoteFinanziarie.AmmortamentoSospeso || !Entity.Parametri.AbilitaFinanziario;
				if ( Entity.Parametri.AbilitaAmmtoCivilistico )
				{
					// Civil controls react only to fiscal suspension, not to financial suspension.
					Civilistico.IsReadOnly = Entity.QuoteFiscali.AmmortamentoSospeso;
					// VitaUtile and Percentuale exclude each other: useful-life management opens
					// the first and locks the second.
					VitaUtile.IsReadOnly = !Entity.Parametri.GestitoAVitaUtile || Entity.QuoteFiscali.AmmortamentoSospeso;
					Percentuale.IsReadOnly = Entity.Parametri.GestitoAVitaUtile || Entity.QuoteFiscali.AmmortamentoSospeso;
					// The current end date can be edited only in the year where useful life ends.
					// For example, with Parametri.Esercizio A and EsercizioFineVitaUtile B, the
					// field is locked.
					DataVitaUtileCorrente.IsReadOnly = !Entity.Parametri.GestitoAVitaUtile || Entity.QuoteFiscali.AmmortamentoSospeso || Entity.Parametri.Esercizio != Entity.EsercizioFineVitaUtile;
				}
				else
				{
					// Without separate civil depreciation, every civil-related field stays locked.
					Civilistico.IsReadOnly = true;
					VitaUtile.IsReadOnly = true;
					Percentuale.IsReadOnly = true;
					DataVitaUtileCorrente.IsReadOnly = true;
				}
			}



		}
		#endregion
	}
}
