/*
 * Holds one row of a production connector configuration: ids and row number, command type, view
 * name, enabled flag, frequency, and next and last execution times, each time also kept as a
 * string. Every property setter follows one pattern: when the value changes it raises Changing,
 * writes the field, then raises Changed. The first six properties serialize under the short names
 * R1 to R6. The other five carry no Name, so they serialize under their own property names. The
 * parent configuration's OnIsValid reads TipoComando, NomeVista and Frequency.
 */
namespace Pellarex.ProduzioneAvanzata
{
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using System;
	using System.Runtime.Serialization;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaConfigurazioneConnettoreProduzione : AbstractTempTableItem
	{
		#region Fields

		private Int32 mIdConfigurazione;
		private Int32 mIdRiga;
		private Int32 mNrRiga;
		private TipoComandoProduzione mTipoComando;
		private string mNomeVista;
		private Boolean mEnabled;
		private FrequenzaConnettoreProduzione mFrequency;
		/// <summary>
		/// No code here derives the string fields from the DateTime values. Whoever sets
		/// NextExecution or LastExecution must also set the matching string if the two are to
		/// agree.
		/// </summary>
		private DateTime mNextExecution;
		private string mNextExecutionString;
		private DateTime mLastExecution;
		private string mLastExecutionString;

		#endregion

		public RigaConfigurazioneConnettoreProduzione ()
		{
		}

		#region Properties

		[DataMember(Name = "R1")]
		[Column( Name = "IdConfigurazione" )]
		public Int32 IdConfigurazione
		{
			get
			{
				return this.mIdConfigurazione;
			}
			set
			{
				// The equality check keeps repeated assignments, as when a row is refilled with
				// unchanged data, from raising notifications.
				if (this.mIdConfigurazione != value)
				{
					this.RaiseNotifyPropertyChanging( "IdConfigurazione" );
					this.mIdConfigurazione = value;
					this.RaiseNotifyPropertyChanged( "IdConfigurazione" );
				}
			}
		}

		[DataMember(Name = "R2")]
		[Column( Name = "IdRiga" )]
		public Int32 IdRiga
		{
			get
			{
				return this.mIdRiga;
			}
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging( "IdRiga" );
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged( "IdRiga" );
				}
			}
		}

		[DataMember(Name = "R3")]
		[Column( Name = "NrRiga" )]
		public Int32 NrRiga
		{
			get
			{
				return this.mNrRiga;
			}
			set
			{
				if (this.mNrRiga != value)
				{
					this.RaiseNotifyPropertyChanging( "NrRiga" );
					this.mNrRiga = value;
					this.RaiseNotifyPropertyChanged( "NrRiga" );
				}
			}
		}

		[DataMember(Name = "R4")]
		[Column( Name = "TipoComando" )]
		public TipoComandoProduzione TipoComando
		{
			get
			{
				return this.mTipoComando;
			}
			set
			{
				// Undef is the state the parent's validation warns about, so a new row starts
				// flagged until a command type is chosen.
				if (this.mTipoComando != value)
				{
					this.RaiseNotifyPropertyChanging( "TipoComando" );
					this.mTipoComando = value;
					this.RaiseNotifyPropertyChanged( "TipoComando" );
				}
			}
		}

		[DataMember(Name = "R5")]
		[Column( Name = "NomeVista" )]
		public string NomeVista
		{
			get
			{
				return this.mNomeVista;
			}
			set
			{
				// String inequality compares content, so assigning an equal string raises nothing.
				// Null to empty still counts as a change and notifies.
				if (this.mNomeVista != value)
				{
					this.RaiseNotifyPropertyChanging( "NomeVista" );
					this.mNomeVista = value;
					this.RaiseNotifyPropertyChanged( "NomeVista" );
				}
			}
		}

		[DataMember(Name = "R6")]
		[Column( Name = "Enabled" )]
		public Boolean Enabled
		{
			get
			{
				return this.mEnabled;
			}
			set
			{
				if (this.mEnabled != value)
				{
					this.RaiseNotifyPropertyChanging( "Enabled" );
					this.mEnabled = value;
					this.RaiseNotifyPropertyChanged( "Enabled" );
				}
			}
		}

		[DataMember]
		[Column( Name = "Frequency" )]
		public FrequenzaConnettoreProduzione Frequency
		{
			get
			{
				return this.mFrequency;
			}
			set
			{
				// An Undef frequency triggers a parent warning only when the row already has a
				// command type and a non-blank view name.
				if (this.mFrequency != value)
				{
					this.RaiseNotifyPropertyChanging( "Frequency" );
					this.mFrequency = value;
					this.RaiseNotifyPropertyChanged( "Frequency" );
				}
			}
		}

		[DataMember]
		[Column( Name = "NextExecution" )]
		public DateTime NextExecution
		{
			get
			{
				return this.mNextExecution;
			}
			set
			{
				// DateTime comparison uses ticks only, so a value differing just in Kind is
				// treated as unchanged and neither stored nor notified.
				if (this.mNextExecution != value)
				{
					this.RaiseNotifyPropertyChanging( "NextExecution" );
					this.mNextExecution = value;
					this.RaiseNotifyPropertyChanged( "NextExecution" );
				}
			}
		}

		[DataMember]
		[Column( Name = "NextExecutionString" )]
		public string NextExecutionString
		{
			get
			{
				return this.mNextExecutionString;
			}
			set
			{
				if (this.mNextExecutionString != value)
				{
					this.RaiseNotifyPropertyChanging( "NextExecutionString" );
					this.mNextExecutionString = value;
					this.RaiseNotifyPropertyChanged( "NextExecutionString" );
				}
			}
		}

		[DataMember]
		[Column( Name = "LastExecution" )]
		public DateTime LastExecution
		{
			get
			{
				return this.mLastExecution;
			}
			set
			{
				if (this.mLastExecution != value)
				{
					this.RaiseNotifyPropertyChanging( "LastExecution" );
					this.mLastExecution = value;
					this.RaiseNotifyPropertyChanged( "LastExecution" );
				}
			}
		}

		[DataMember]
		[Column( Name = "LastExecutionString" )]
		public string LastExecutionString
		{
			get
			{
				return this.mLastExecutionString;
			}
			set
			{
				if (this.mLastExecutionString != value)
				{
					this.RaiseNotifyPropertyChanging( "LastExecutionString" );
					this.mLastExecutionString = value;
					this.RaiseNotifyPropertyChanged( "LastExecutionString" );
				}
			}
		}
		#endregion
	}
}
