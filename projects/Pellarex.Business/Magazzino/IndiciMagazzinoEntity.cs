/*
 * Holds the parameters for the warehouse indices report, with setters that notify only when a
 * value actually changes. OnIsValid runs the base checks and then CheckLimit, which replaces a
 * null DataRegistrazione with the user's application date, so validation can change the entity.
 * FetchReportSource reacts only to "RaggruppaPerDeposito" and "Deposito" and picks either the
 * per-deposit detail source or the plain "IndiciMagazzino" source. SetEsercizio copies the
 * warehouse update flag from an Esercizio.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	/// <summary>
	///  Parametri passato alla procedura di indici magazzino
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class IndiciMagazzinoEntity : CategorieArticoliRptEntity
	{
		#region Fields

		private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private DateTime mDataRegistrazione;
		private string mDeposito;
		private bool mRaggruppaPerDeposito;
		private bool mConsideraDateValidita;
		private bool mMagazzinoDaAggiornare;

		#endregion


		#region Public Properties

		[DataMember]
		[StringLen(50)]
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
		[StringLen(50)]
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
		/// Not marked Required here. It reaches LocationParameters as "DataCalcolo", and a null
		/// value is filled in during validation by CheckLimit.
		/// </summary>
		[DataMember]
		[DataParameter( Group = "LocationParameters", Name = "DataCalcolo" )]
		[DynamicDate( DefaultValue = DynamicDateValues.AppDate )]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				if ( this.mDataRegistrazione != value )
				{
					RaiseNotifyPropertyChanging( "DataRegistrazione" );
					this.mDataRegistrazione = value;
					RaiseNotifyPropertyChanged( "DataRegistrazione" );
				}
			}
		}

		[DataMember]
		[StringLen( 10 )]
		[DataParameter( Group = "LocationParameters" )]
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

		[DataMember]
		[DataParameter( Group = "LocationParameters" )]
		public bool RaggruppaPerDeposito
		{
			get { return mRaggruppaPerDeposito; }
			set
			{
				if ( this.mRaggruppaPerDeposito != value )
				{
					RaiseNotifyPropertyChanging( "RaggruppaPerDeposito" );
					this.mRaggruppaPerDeposito = value;
					RaiseNotifyPropertyChanged( "RaggruppaPerDeposito" );
				}
			}
		}

		/// <summary>
		/// In this class it maps only to LocationParameters, with no Formulas entry.
		/// </summary>
		[DataMember]
		[DataParameter( Group = "LocationParameters" )]
		public bool ConsideraDateValidita
		{
			get { return mConsideraDateValidita; }
			set
			{
				if ( this.mConsideraDateValidita != value )
				{
					RaiseNotifyPropertyChanging( "ConsideraDateValidita" );
					this.mConsideraDateValidita = value;
					RaiseNotifyPropertyChanged( "ConsideraDateValidita" );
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

		#endregion


		#region Protected Methods

		/// <summary>
		/// The base validation runs first. CheckLimit then adds no message, it only fills the date.
		/// </summary>
		protected override void OnIsValid( MessageList messageList )
		{
			base.OnIsValid( messageList );

			CheckLimit();
		}

		protected override void FetchReportSource( string propertyName )
		{
			// Any other property name leaves the current source unchanged.
			if ( propertyName == "RaggruppaPerDeposito" || propertyName == "Deposito" )
			{
				if ( this.ReportSources != null )
				{
					// "IndiciMagazzinoDettDep" is chosen only when Deposito is blank and grouping
					// is on. A non-blank Deposito gives "IndiciMagazzino" even with grouping on,
					// and so does a blank one with grouping off.
					if ( string.IsNullOrWhiteSpace( this.Deposito ) && this.RaggruppaPerDeposito )
						this.ReportSources.SelectedItem = this.ReportSources[ "IndiciMagazzinoDettDep" ];
					else
						this.ReportSources.SelectedItem = this.ReportSources[ "IndiciMagazzino" ];
				}
			}
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// A date that DBHelper.IsNullDate reports as null becomes
		/// UserContext.Current.DataApplicazione, and the assignment goes through the property so it
		/// notifies. Any other date is kept as entered.
		/// </summary>
		private void CheckLimit()
		{
			if ( DBHelper.IsNullDate( this.DataRegistrazione ) )
				this.DataRegistrazione = UserContext.Current.DataApplicazione;
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Copies only MagazzinoDaAggiornare. A null esercizio throws NullReferenceException
		/// because it is dereferenced directly.
		/// </summary>
		public void SetEsercizio( Esercizio esercizio )
		{
			this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
		}

		#endregion
	}
}
