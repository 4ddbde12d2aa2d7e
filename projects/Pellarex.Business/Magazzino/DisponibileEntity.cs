/*
 * Holds the parameters for the article availability report as a serializable data-contract entity
 * built on CategorieArticoliRptEntity. The setters that use backing fields raise the changing and
 * changed notifications only when the new value differs. Attributes map properties into the
 * "LocationParameters" and "Formulas" parameter groups, sometimes under other names.
 * FetchReportSource takes a property name and picks between the "DisponibilitaArticoli" and
 * "DisponibilitaArticoliNoDep" sources from RaggruppaPerDeposito and Deposito. SetEsercizio copies
 * the warehouse update flag from an Esercizio.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
	/// <summary>
	///  Parametri passato alla procedura di disponibilità articoli
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class DisponibileEntity : CategorieArticoliRptEntity
	{
		#region Fields

		private bool mConsideraDateValidita;
		private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private int mTipoArticoloProduzione;
		private DateTime mDataRegistrazione;
		private DateTime mDataPresuntaConsegna;
		private string mDeposito;
		private bool mRaggruppaPerDeposito;
		private TipoDisponibile mEscludiDisponibilita;
		private TipoDisponibile mEscludiDisponibilitaPresunta;
		private bool mMagazzinoDaAggiornare;

		#endregion


		#region Public Properties

		/// <summary>
		/// Carries two DataParameter attributes, so one value feeds LocationParameters under its
		/// own name and Formulas as "ConsideraValidita".
		/// </summary>
		[DataMember]
		[DataParameter( Group = "LocationParameters" )]
		[DataParameter( Group = "Formulas", Name = "ConsideraValidita" )]
		public bool ConsideraDateValidita
		{
			get { return this.mConsideraDateValidita; }
			set
			{
				// The inequality guard means assigning the current value raises neither
				// notification; every setter below that uses a backing field follows the same
				// pattern.
				if ( this.mConsideraDateValidita != value )
				{
					RaiseNotifyPropertyChanging( "ConsideraDateValidita" );
					this.mConsideraDateValidita = value;
					RaiseNotifyPropertyChanged( "ConsideraDateValidita" );
				}
			}
		}

		/// <summary>
		/// Unlike Descrizione, the article range bounds carry only a StringLen(50) limit and no
		/// DataParameter attribute.
		/// </summary>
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

		[DataMember]
		[DataParameter( Group = "LocationParameters" )]
		public int TipoArticoloProduzione
		{
			get { return mTipoArticoloProduzione; }
			set
			{
				if ( this.mTipoArticoloProduzione != value )
				{
					RaiseNotifyPropertyChanging( "TipoArticoloProduzione" );
					this.mTipoArticoloProduzione = value;
					RaiseNotifyPropertyChanged( "TipoArticoloProduzione" );
				}
			}
		}

		/// <summary>
		/// The only Required property in this class. Its DynamicDate default is AppDate, and it
		/// reaches LocationParameters as "DataDisponibile" and Formulas as "DataValidita".
		/// </summary>
		[Required]
		[DataMember]
		[DataParameter( Group = "LocationParameters", Name = "DataDisponibile" )]
		[DataParameter( Group = "Formulas", Name = "DataValidita" )]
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

		/// <summary>
		/// DynamicDate is given here without a DefaultValue, unlike DataRegistrazione.
		/// </summary>
		[DataMember]
		[DataParameter( Group = "LocationParameters" )]
		[DynamicDate]
		public DateTime DataPresuntaConsegna
		{
			get { return mDataPresuntaConsegna; }
			set
			{
				if ( this.mDataPresuntaConsegna != value )
				{
					RaiseNotifyPropertyChanging( "DataPresuntaConsegna" );
					this.mDataPresuntaConsegna = value;
					RaiseNotifyPropertyChanged( "DataPresuntaConsegna" );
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
		/// Both TipoDisponibile filters go only to the Formulas group, and the presunta one is
		/// renamed "EscludiPresuntaDisponibilita".
		/// </summary>
		[DataMember]
		[DataParameter( Group = "Formulas", Name = "EscludiDisponibilita" )]
		public TipoDisponibile EscludiDisponibilita
		{
			get { return mEscludiDisponibilita; }
			set
			{
				if ( this.mEscludiDisponibilita != value )
				{
					RaiseNotifyPropertyChanging( "EscludiDisponibilita" );
					this.mEscludiDisponibilita = value;
					RaiseNotifyPropertyChanged( "EscludiDisponibilita" );
				}
			}
		}

		[DataMember]
		[DataParameter( Group = "Formulas", Name = "EscludiPresuntaDisponibilita" )]
		public TipoDisponibile EscludiDisponibilitaPresunta
		{
			get { return mEscludiDisponibilitaPresunta; }
			set
			{
				if ( this.mEscludiDisponibilitaPresunta != value )
				{
					RaiseNotifyPropertyChanging( "EscludiDisponibilitaPresunta" );
					this.mEscludiDisponibilitaPresunta = value;
					RaiseNotifyPropertyChanged( "EscludiDisponibilitaPresunta" );
				}
			}
		}

		/// <summary>
		/// Filled by SetEsercizio from the Esercizio; it is marked NoTemplate, as IsXRPT is.
		/// </summary>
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
		/// An auto-property, so unlike the other properties a change to it raises no notifications.
		/// </summary>
		[DataMember]
		[NoTemplate]
		public bool IsXRPT
		{
			get;
			set;
		}
		#endregion


		#region Protected Methods

		/// <summary>
		/// Adds no checks of its own, so all validation comes from the base class.
		/// </summary>
		protected override void OnIsValid( MessageList messageList )
		{
			base.OnIsValid( messageList );
		}

		protected override void FetchReportSource( string propertyName )
		{
			// With a null or empty ReportSources nothing is selected and the indexer is never
			// used.
			if ( this.ReportSources != null && this.ReportSources.Count>0 )
			{
				// Only these two names change the selection. The result depends on which name is
				// passed: with Deposito non-blank and RaggruppaPerDeposito false,
				// "RaggruppaPerDeposito" selects "DisponibilitaArticoliNoDep" while "Deposito"
				// selects "DisponibilitaArticoli".
				switch( propertyName )
				{
					case "RaggruppaPerDeposito":
						// Here Deposito is ignored: true gives "DisponibilitaArticoli" and false
						// gives "DisponibilitaArticoliNoDep".
						if ( RaggruppaPerDeposito )
							this.ReportSources.SelectedItem = this.ReportSources[ "DisponibilitaArticoli" ];
						else
							this.ReportSources.SelectedItem = this.ReportSources[ "DisponibilitaArticoliNoDep" ];
						break;

					case "Deposito":
						// A non-blank Deposito forces the by-deposit source. A null, empty or
						// whitespace one falls back to the grouping flag, so "  " with grouping
						// off gives "DisponibilitaArticoliNoDep".
						if ( !string.IsNullOrWhiteSpace( Deposito ) )
							this.ReportSources.SelectedItem = this.ReportSources[ "DisponibilitaArticoli" ];
						else
						{
							if ( RaggruppaPerDeposito )
								this.ReportSources.SelectedItem = this.ReportSources[ "DisponibilitaArticoli" ];
							else
								this.ReportSources.SelectedItem = this.ReportSources[ "DisponibilitaArticoliNoDep" ];
						}
						break;
				}
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Copies only MagazzinoDaAggiornare. esercizio is dereferenced directly, so a null
		/// argument throws NullReferenceException.
		/// </summary>
		public void SetEsercizio( Esercizio esercizio )
		{
			this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
		}

		#endregion
	}
}
