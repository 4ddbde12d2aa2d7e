/*
 * Holds the parameters for the warehouse inflow/outflow report over a registration date range,
 * with setters that notify only on real changes. Properties feed LocationParameters and Formulas,
 * and some feed RecordSelections, where Deposito and Causale become equality conditions on CodDep
 * and CodCausale of MAGMovDettaglioRighe. OnIsValid runs the base checks, then CheckLimit fills a
 * half-empty date range from the application date and warns when both ends are empty. SetEsercizio
 * compares the fiscal years of the two range ends and records whether they differ.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	/// <summary>
	///  Parametri passato alla procedura di situazione entrate/uscite
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class SituazioneEntrateUsciteEntity : CategorieArticoliRptEntity
	{
		#region Fields

		private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private DateTime mDataRegistrazioneDa;
		private DateTime mDataRegistrazioneA;
		private string mDeposito;
		private string mCausale;
		private bool mVisualizzaSoloPeriodo;
		private bool mMagazzinoDaAggiornare;
		private bool mDateCavalloEsercizio;

		#endregion


		#region Protected Methods

		/// <summary>
		/// The base runs first; CheckLimit may then change the dates and append a warning to the
		/// same list.
		/// </summary>
		protected override void OnIsValid( MessageList messageList )
		{
			base.OnIsValid( messageList );

			CheckLimit( messageList );
		}
		#endregion


		#region Public Properties

		[DataMember]
		[StringLen( 50 )]
		public string ArticoloDa
		{
			get { return mArticoloDa; }
			set
			{
				if ( this.mArticoloDa != value )
				{
					RaiseNotifyPropertyChanging( "ArticoloDa" );
					this.mArticoloDa = value;
					RaiseNotifyPropertyChanged( "ArticoloDa" );
				}
			}
		}

		[DataMember]
		[StringLen( 50 )]
		public string ArticoloA
		{
			get { return mArticoloA; }
			set
			{
				if ( this.mArticoloA != value )
				{
					RaiseNotifyPropertyChanging( "ArticoloA" );
					this.mArticoloA = value;
					RaiseNotifyPropertyChanged( "ArticoloA" );
				}
			}
		}

		[DataMember]
		[StringLen( 1024 )]
		[DataParameter( Group = "LocationParameters" )]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if ( this.mDescrizione != value )
				{
					RaiseNotifyPropertyChanging( "Descrizione" );
					this.mDescrizione = value;
					RaiseNotifyPropertyChanged( "Descrizione" );
				}
			}
		}

		/// <summary>
		/// The range start has DynamicDate default FirstDayOfMonth, and the end below has
		/// LastDayOfMonth. Both go to Formulas ("DataInizio", "DataFine") with IgnoreIfDefault set.
		/// </summary>
		[DataMember]
		[DataParameter( Group = "LocationParameters" )]
		[DataParameter( Group = "Formulas", Name = "DataInizio", IgnoreIfDefault = true )]
		[DynamicDate( DefaultValue = DynamicDateValues.FirstDayOfMonth )]
		public DateTime DataRegistrazioneDa
		{
			get { return mDataRegistrazioneDa; }
			set
			{
				if ( this.mDataRegistrazioneDa != value )
				{
					RaiseNotifyPropertyChanging( "DataRegistrazioneDa" );
					this.mDataRegistrazioneDa = value;
					RaiseNotifyPropertyChanged( "DataRegistrazioneDa" );
				}
			}
		}

		[DataMember]
		[DataParameter( Group = "LocationParameters" )]
		[DataParameter( Group = "Formulas", Name = "DataFine", IgnoreIfDefault = true )]
		[DynamicDate( DefaultValue = DynamicDateValues.LastDayOfMonth )]
		public DateTime DataRegistrazioneA
		{
			get { return mDataRegistrazioneA; }
			set
			{
				if ( this.mDataRegistrazioneA != value )
				{
					RaiseNotifyPropertyChanging( "DataRegistrazioneA" );
					this.mDataRegistrazioneA = value;
					RaiseNotifyPropertyChanged( "DataRegistrazioneA" );
				}
			}
		}

		/// <summary>
		/// Sent both as a location parameter and as an equality record selection on CodDep, with
		/// IgnoreIfDefault set.
		/// </summary>
		[DataMember]
		[StringLen( 10 )]
		[DataParameter( Group = "LocationParameters" )]
		[DataParameter( Group = "RecordSelections", TableName = "MAGMovDettaglioRighe", FieldName = "CodDep", Operator = Operator.Equal, IgnoreIfDefault = true )]
		public string Deposito
		{
			get { return mDeposito; }
			set
			{
				if ( this.mDeposito != value )
				{
					RaiseNotifyPropertyChanging( "Deposito" );
					this.mDeposito = value;
					RaiseNotifyPropertyChanged( "Deposito" );
				}
			}
		}

		/// <summary>
		/// Used only as a record selection, an equality condition on CodCausale, with no location
		/// parameter.
		/// </summary>
		[DataMember]
		[StringLen( 10 )]
		[DataParameter( Group = "RecordSelections", TableName = "MAGMovDettaglioRighe", FieldName = "CodCausale", Operator = Operator.Equal, IgnoreIfDefault = true )]
		public string Causale
		{
			get { return mCausale; }
			set
			{
				if ( this.mCausale != value )
				{
					RaiseNotifyPropertyChanging( "Causale" );
					this.mCausale = value;
					RaiseNotifyPropertyChanged( "Causale" );
				}
			}
		}

		[DataMember]
		[DataParameter( Group = "Formulas", Name = "VisualizzaSoloPeriodo" )]
		public bool VisualizzaSoloPeriodo
		{
			get { return mVisualizzaSoloPeriodo; }
			set
			{
				if ( this.mVisualizzaSoloPeriodo != value )
				{
					RaiseNotifyPropertyChanging( "VisualizzaSoloPeriodo" );
					this.mVisualizzaSoloPeriodo = value;
					RaiseNotifyPropertyChanged( "VisualizzaSoloPeriodo" );
				}
			}
		}

		[DataMember]
		[NoTemplate]
		public bool MagazzinoDaAggiornare
		{
			get { return mMagazzinoDaAggiornare; }
			set
			{
				if ( this.mMagazzinoDaAggiornare != value )
				{
					RaiseNotifyPropertyChanging( "MagazzinoDaAggiornare" );
					this.mMagazzinoDaAggiornare = value;
					RaiseNotifyPropertyChanged( "MagazzinoDaAggiornare" );
				}
			}
		}

		/// <summary>
		/// Written by SetEsercizio and, unlike MagazzinoDaAggiornare, not marked NoTemplate.
		/// </summary>
		[DataMember]
		public bool DateCavalloEsercizio
		{
			get { return mDateCavalloEsercizio; }
			set
			{
				if ( this.mDateCavalloEsercizio != value )
				{
					RaiseNotifyPropertyChanging( "DateCavalloEsercizio" );
					this.mDateCavalloEsercizio = value;
					RaiseNotifyPropertyChanged( "DateCavalloEsercizio" );
				}
			}
		}
		#endregion


		#region Private Methods

		private void CheckLimit( MessageList messageList )
		{
			// Start null and end set: the start becomes the first day of the application date's
			// month, so an application date on the 15th gives the 1st of that month.
			if ( DBHelper.IsNullDate( this.DataRegistrazioneDa ) && !DBHelper.IsNullDate( DataRegistrazioneA ) )
			{
				var currentData = UserContext.Current.DataApplicazione;
				this.DataRegistrazioneDa = DateUtility.PrimoGiornoMese( currentData.Date );
			}
			else
				if ( !DBHelper.IsNullDate( this.DataRegistrazioneDa ) && DBHelper.IsNullDate( this.DataRegistrazioneA ) )
				{
					var currentData = this.DataRegistrazioneA = DateUtility.UltimoGiornoMese( UserContext.Current.DataApplicazione.Date );
					this.DataRegistrazioneA = currentData;
				}

			// The warning is reached only when both ends are null, the one case where neither
			// branch above fills a date. It names both date fields, and the range stays empty.
			if ( DBHelper.IsNullDate( this.DataRegistrazioneDa ) && DBHelper.IsNullDate( this.DataRegistrazioneA ) )
				messageList.Add( new MessageItem( "Impostare l'intervallo di registrazione", -1, "DataRegistrazioneDa,DataRegistrazioneA", MessageType.Warning ) );
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Both years must be non-null. If the CodiceEsercizio values match, the flag is copied and
		/// DateCavalloEsercizio is cleared. If they differ, only DateCavalloEsercizio is set and
		/// MagazzinoDaAggiornare keeps its previous value.
		/// </summary>
		public void SetEsercizio( Esercizio esercizioDa, Esercizio esercizioA )
		{
			if ( esercizioDa.CodiceEsercizio == esercizioA.CodiceEsercizio )
			{
				this.MagazzinoDaAggiornare = esercizioDa.MagazzinoDaAggiornare;
				this.DateCavalloEsercizio = false;
			}
			else
				this.DateCavalloEsercizio = true;
		}
		#endregion
	}
}
