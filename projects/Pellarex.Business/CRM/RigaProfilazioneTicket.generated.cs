/*
 * Represents one profiling row of a ticket, keyed by ticket id, row id and row number. It carries
 * profiling, family and type codes, an integer rating with its description, the profiling date and
 * description, and an integer value. Every property keeps the same pattern: a getter over a
 * private field and a setter that skips equal values and otherwise raises a changing notice,
 * writes the field, then raises a changed notice. The Column attributes map the properties to
 * stored names, and three of them differ from the property name. DataMember marks every property,
 * so all of them travel with the serialized entity.
 */
namespace Pellarex.CRM {
	using System;
	using System.Runtime.Serialization;
	using Pellarex;
	using Pellarex.EstroAF;
	using Pellarex.Enum;
	using Pellarex.Common;
	using Pellarex.Analitica;
	using Pellarex.Magazzino;
	using orm = Pellarex.EstroAF;

///<summary>
/// Questa classe implementa la RigaProfilazioneTicket
///</summary>

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaProfilazioneTicket : AbstractUpdatableEntity {
		/// <summary>
		/// Integer fields default to 0 and string fields to null until a setter or a loader assigns
		/// them; only the setters in this class write them.
		/// </summary>
		private int mIdTicket;
		private int mIdRiga;
		private int mNrRiga;
		private String mProfilazione;
		private String mFamiglia;
		private String mTipologia;
		private int mValutazione;
		/// <summary>
		/// An unset date stays DateTime.MinValue, not null, so code reading DataProfilazione cannot
		/// use null to tell that no date was given.
		/// </summary>
		private DateTime mDataProfilazione;
		private String mDescrizioneProfilazione;
		private String mDescrizioneValutazione;
		private int mValoreProfilazione;


		/// <summary>
		/// Restituisce o imposta IdTicket
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdTicket" )]
		public int IdTicket {
			get { return mIdTicket; } 

			set {
				// Setting the current value again is a no-op, so neither notification fires and
				// listeners see only real changes.
				if (mIdTicket != value) {
					// The changing notice goes out before the field is written, so a handler still
					// sees the old IdTicket; the changed notice follows the write.
					this.RaiseNotifyPropertyChanging( "IdTicket" );
					mIdTicket = value;
					this.RaiseNotifyPropertyChanged( "IdTicket" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdRiga
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdRiga" )]
		public int IdRiga {
			get { return mIdRiga; } 

			set {
				if (mIdRiga != value) {
					this.RaiseNotifyPropertyChanging( "IdRiga" );
					mIdRiga = value;
					this.RaiseNotifyPropertyChanged( "IdRiga" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta NrRiga
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="NrRiga" )]
		public int NrRiga {
			get { return mNrRiga; } 

			set {
				if (mNrRiga != value) {
					this.RaiseNotifyPropertyChanging( "NrRiga" );
					mNrRiga = value;
					this.RaiseNotifyPropertyChanged( "NrRiga" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Profilazione
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodProfilazione" )]
		public String Profilazione {
			// The Column attribute, not the property name, carries CodProfilazione; Famiglia and
			// Tipologia follow the same pattern with CodFamiglia and CodTipologia.
			get { return mProfilazione; } 

			set {
				// String inequality compares contents, so an equal string does nothing, while a
				// switch between null and an empty string counts as a change.
				if (mProfilazione != value) {
					this.RaiseNotifyPropertyChanging( "Profilazione" );
					mProfilazione = value;
					this.RaiseNotifyPropertyChanged( "Profilazione" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Famiglia
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodFamiglia" )]
		public String Famiglia {
			get { return mFamiglia; } 

			set {
				if (mFamiglia != value) {
					this.RaiseNotifyPropertyChanging( "Famiglia" );
					mFamiglia = value;
					this.RaiseNotifyPropertyChanged( "Famiglia" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Tipologia
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodTipologia" )]
		public String Tipologia {
			get { return mTipologia; } 

			set {
				if (mTipologia != value) {
					this.RaiseNotifyPropertyChanging( "Tipologia" );
					mTipologia = value;
					this.RaiseNotifyPropertyChanged( "Tipologia" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Valutazione
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="Valutazione" )]
		public int Valutazione {
			get { return mValutazione; } 

			set {
				// Valutazione is a plain int that the setter does not range-check, so any value,
				// including 0 or a negative one, is stored and notified.
				if (mValutazione != value) {
					this.RaiseNotifyPropertyChanging( "Valutazione" );
					mValutazione = value;
					this.RaiseNotifyPropertyChanged( "Valutazione" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta DataProfilazione
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="DataProfilazione" )]
		public DateTime DataProfilazione {
			get { return mDataProfilazione; } 

			set {
				// DateTime equality compares ticks only, so two values with the same ticks but a
				// different Kind count as equal and the setter ignores the second.
				if (mDataProfilazione != value) {
					this.RaiseNotifyPropertyChanging( "DataProfilazione" );
					mDataProfilazione = value;
					this.RaiseNotifyPropertyChanged( "DataProfilazione" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta DescrizioneProfilazione
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="DescrizioneProfilazione" )]
		public String DescrizioneProfilazione {
			get { return mDescrizioneProfilazione; } 

			set {
				if (mDescrizioneProfilazione != value) {
					this.RaiseNotifyPropertyChanging( "DescrizioneProfilazione" );
					mDescrizioneProfilazione = value;
					this.RaiseNotifyPropertyChanged( "DescrizioneProfilazione" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta DescrizioneValutazione
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="DescrizioneValutazione" )]
		public String DescrizioneValutazione {
			get { return mDescrizioneValutazione; } 

			set {
				if (mDescrizioneValutazione != value) {
					this.RaiseNotifyPropertyChanging( "DescrizioneValutazione" );
					mDescrizioneValutazione = value;
					this.RaiseNotifyPropertyChanged( "DescrizioneValutazione" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta ValoreProfilazione
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="ValoreProfilazione" )]
		public int ValoreProfilazione {
			get { return mValoreProfilazione; } 

			set {
				// ValoreProfilazione, like the other integers, is stored unchecked; the only gate
				// is the inequality test that suppresses duplicate notifications.
				if (mValoreProfilazione != value) {
					this.RaiseNotifyPropertyChanging( "ValoreProfilazione" );
					mValoreProfilazione = value;
					this.RaiseNotifyPropertyChanged( "ValoreProfilazione" );
				}
			}
		}
	}
}
