/*
 * Carries one row of activity data tied to a ticket as a sealed data-contract item on the
 * temp-table base: ids, row number, start and end moments, operator and group codes with
 * descriptions, ticket state and type, and calendar-style fields. Most properties share one
 * pattern: raise the changing notice, store, raise the changed notice, and do nothing when the
 * value is unchanged. The two date setters differ. When the matching OraInizio or OraFine is
 * nonzero, they rebuild the stored moment from the date part and that hour field, so the hour
 * fields must be set before the dates for the two to combine.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[System.Runtime.Serialization.DataContractAttribute ( Namespace = "http://www.pellarex.it/entity" )]
	public sealed class RigaAttivitaTicket : AbstractTempTableItem
	{
		#region Proprietà pubbliche

		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "IdTicket" )]
		public int IdTicket
		{
			get
			{
				return this.mIdTicket;
			}
			set
			{
				// Changing is raised before the field changes and Changed after it, so a listener
				// on the first still reads the old IdTicket; an equal value raises neither.
				if ( this.mIdTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "IdTicket" );
					this.mIdTicket = value;
					this.RaiseNotifyPropertyChanged ( "IdTicket" );
				}
			}
		}
		private int mIdTicket;



		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "IdAttivita" )]
		public int IdAttivita
		{
			get
			{
				return this.mIdAttivita;
			}
			set
			{
				if ( this.mIdAttivita != value )
				{
					this.RaiseNotifyPropertyChanging ( "IdAttivita" );
					this.mIdAttivita = value;
					this.RaiseNotifyPropertyChanged ( "IdAttivita" );
				}
			}
		}
		private int mIdAttivita;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "NrRiga" )]
		public int NrRiga
		{
			get
			{
				return this.mNrRiga;
			}
			set
			{
				if ( this.mNrRiga != value )
				{
					this.RaiseNotifyPropertyChanging ( "NrRiga" );
					this.mNrRiga = value;
					this.RaiseNotifyPropertyChanged ( "NrRiga" );
				}
			}
		}
		private int mNrRiga;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DataInizio" )]
		public DateTime DataInizio
		{
			get
			{
				return this.mDataInizio;
			}
			set
			{
				// The check compares against the stored moment, not the rebuilt one. If
				// AssegnaOrario gives a time other than the one in value, assigning the same input
				// again passes this check and raises both notifications again.
				if ( this.mDataInizio != value )
				{
					this.RaiseNotifyPropertyChanging ( "DataInizio" );
					// A zero OraInizio keeps the incoming value whole, time of day included; any
					// other hour replaces that time.
					if ( OraInizio != 0 )
					{
						// Example: a value at 14:30 becomes midnight of the same day through
						// value.Date. The stored result is whatever AssegnaOrario returns for that
						// midnight and OraInizio, so the 14:30 is lost.
						this.mDataInizio = UtilityGestionale.AssegnaOrario ( value.Date, OraInizio );
					}
					else
					{
						this.mDataInizio = value;
					}
					this.RaiseNotifyPropertyChanged ( "DataInizio" );
				}
			}
		}
		/// <summary>
		/// Not re-derived when OraInizio changes later, so setting OraInizio after DataInizio
		/// leaves this field with its earlier time.
		/// </summary>
		private DateTime mDataInizio;

		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DataFine" )]
		public DateTime DataFine
		{
			get
			{
				return this.mDataFine;
			}
			set
			{
				if ( this.mDataFine != value )
				{
					this.RaiseNotifyPropertyChanging ( "DataFine" );
					// Same rule as DataInizio, keyed only on OraFine. A nonzero hour rebuilds from
					// value.Date and a zero hour stores value as given; each date reads only its
					// own hour field.
					if ( OraFine != 0 )
					{
						this.mDataFine = UtilityGestionale.AssegnaOrario ( value.Date, OraFine );
					}
					else
					{
						this.mDataFine = value;
					}
					this.RaiseNotifyPropertyChanged ( "DataFine" );
				}
			}
		}
		private DateTime mDataFine;


		/// <summary>
		/// The default DataContract member order is alphabetical, so deserialization sets DataFine
		/// and DataInizio before OraFine and OraInizio. The date setters then see zero hours and
		/// store the received moments unchanged.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "OraInizio" )]
		public int OraInizio
		{
			get
			{
				return this.mOraInizio;
			}
			set
			{
				if ( this.mOraInizio != value )
				{
					this.RaiseNotifyPropertyChanging ( "OraInizio" );
					// Stores the hour field only. DataInizio keeps its current moment and picks
					// this hour up only when it is next assigned a value that differs from the
					// stored one.
					this.mOraInizio = value;
					this.RaiseNotifyPropertyChanged ( "OraInizio" );
				}
			}
		}
		private int mOraInizio;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "OraFine" )]
		public int OraFine
		{
			get
			{
				return this.mOraFine;
			}
			set
			{
				if ( this.mOraFine != value )
				{
					this.RaiseNotifyPropertyChanging ( "OraFine" );
					// Like OraInizio, this changes only the hour field; DataFine is untouched
					// until its own setter runs again.
					this.mOraFine = value;
					this.RaiseNotifyPropertyChanged ( "OraFine" );
				}
			}
		}
		private int mOraFine;

		
		/// <summary>
		/// The column this value maps to is the attribute's Name, CodAttivitaTicket, not the
		/// property name CodiceAttivitaTicket.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.NoTemplateAttribute ]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodAttivitaTicket" )]
		public string CodiceAttivitaTicket
		{
			get
			{
				return this.mCodiceAttivitaTicket;
			}
			set
			{
				if ( this.mCodiceAttivitaTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "CodiceAttivitaTicket" );
					this.mCodiceAttivitaTicket = value;
					this.RaiseNotifyPropertyChanged ( "CodiceAttivitaTicket" );
				}
			}
		}
		private string mCodiceAttivitaTicket;


		/// <summary>
		/// Mapped to DescrizioneCodiceAttivita, a shorter name than the property; setting
		/// CodiceAttivitaTicket neither fills nor clears this description.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneCodiceAttivita" )]
		public string DescrizioneCodiceAttivitaTicket
		{
			get
			{
				return this.mDescrizioneCodiceAttivitaTicket;
			}
			set
			{
				if ( this.mDescrizioneCodiceAttivitaTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "DescrizioneCodiceAttivitaTicket" );
					this.mDescrizioneCodiceAttivitaTicket = value;
					this.RaiseNotifyPropertyChanged ( "DescrizioneCodiceAttivitaTicket" );
				}
			}
		}
		private string mDescrizioneCodiceAttivitaTicket;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.NoTemplateAttribute ]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "Descrizione" )]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if ( this.mDescrizione != value )
				{
					this.RaiseNotifyPropertyChanging ( "Descrizione" );
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged ( "Descrizione" );
				}
			}
		}
		private string mDescrizione;


		/// <summary>
		/// The operator code maps to the CodOperaio column, so the property name and the column
		/// name differ here too.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodOperaio" )]
		public string Operatore
		{
			get
			{
				return this.mOperatore;
			}
			set
			{
				if ( this.mOperatore != value )
				{
					this.RaiseNotifyPropertyChanging ( "Operatore" );
					this.mOperatore = value;
					this.RaiseNotifyPropertyChanged ( "Operatore" );
				}
			}
		}
		private string mOperatore;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneOperatore" )]
		public string DescrizioneOperatore
		{
			get
			{
				return this.mDescrizioneOperatore;
			}
			set
			{
				if ( this.mDescrizioneOperatore != value )
				{
					this.RaiseNotifyPropertyChanging ( "DescrizioneOperatore" );
					this.mDescrizioneOperatore = value;
					this.RaiseNotifyPropertyChanged ( "DescrizioneOperatore" );
				}
			}
		}
		private string mDescrizioneOperatore;


		/// <summary>
		/// Maps to CodiceGruppo, the same column name that GruppiCRMEntity.Gruppo carries, while
		/// the property here is named GruppoCRM.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodiceGruppo" )]
		public string GruppoCRM
		{
			get
			{
				return this.mGruppoCRM;
			}
			set
			{
				if ( this.mGruppoCRM != value )
				{
					this.RaiseNotifyPropertyChanging ( "GruppoCRM" );
					this.mGruppoCRM = value;
					this.RaiseNotifyPropertyChanged ( "GruppoCRM" );
				}
			}
		}
		private string mGruppoCRM;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneGruppoCRM" )]
		public string DescrizioneGruppoCRM
		{
			get
			{
				return this.mDescrizioneGruppoCRM;
			}
			set
			{
				if ( this.mDescrizioneGruppoCRM != value )
				{
					this.RaiseNotifyPropertyChanging ( "DescrizioneGruppoCRM" );
					this.mDescrizioneGruppoCRM = value;
					this.RaiseNotifyPropertyChanged ( "DescrizioneGruppoCRM" );
				}
			}
		}
		private string mDescrizioneGruppoCRM;


		/// <summary>
		/// The Ass-suffixed columns form a second operator and group pair beside Operatore and
		/// GruppoCRM. Each code has its own description field, and setting a code leaves that
		/// description unchanged.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodOperaioAss" )]
		public string OperatoreAssegnazione
		{
			get
			{
				return this.mOperatoreAssegnazione;
			}
			set
			{
				if ( this.mOperatoreAssegnazione != value )
				{
					this.RaiseNotifyPropertyChanging ( "OperatoreAssegnazione" );
					this.mOperatoreAssegnazione = value;
					this.RaiseNotifyPropertyChanged ( "OperatoreAssegnazione" );
				}
			}
		}
		private string mOperatoreAssegnazione;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneOperatoreAss" )]
		public string DescrizioneOperatoreAssegnazione
		{
			get
			{
				return this.mDescrizioneOperatoreAssegnazione;
			}
			set
			{
				if ( this.mDescrizioneOperatoreAssegnazione != value )
				{
					this.RaiseNotifyPropertyChanging ( "DescrizioneOperatoreAssegnazione" );
					this.mDescrizioneOperatoreAssegnazione = value;
					this.RaiseNotifyPropertyChanged ( "DescrizioneOperatoreAssegnazione" );
				}
			}
		}
		private string mDescrizioneOperatoreAssegnazione;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodiceGruppoAss" )]
		public string GruppoCRMAssegnazione
		{
			get
			{
				return this.mGruppoCRMAssegnazione;
			}
			set
			{
				if ( this.mGruppoCRMAssegnazione != value )
				{
					this.RaiseNotifyPropertyChanging ( "GruppoCRMAssegnazione" );
					this.mGruppoCRMAssegnazione = value;
					this.RaiseNotifyPropertyChanged ( "GruppoCRMAssegnazione" );
				}
			}
		}
		private string mGruppoCRMAssegnazione;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneGruppoCRMAss" )]
		public string DescrizioneGruppoCRMAssegnazione
		{
			get
			{
				return this.mDescrizioneGruppoCRMAssegnazione;
			}
			set
			{
				if ( this.mDescrizioneGruppoCRMAssegnazione != value )
				{
					this.RaiseNotifyPropertyChanging ( "DescrizioneGruppoCRMAssegnazione" );
					this.mDescrizioneGruppoCRMAssegnazione = value;
					this.RaiseNotifyPropertyChanged ( "DescrizioneGruppoCRMAssegnazione" );
				}
			}
		}
		private string mDescrizioneGruppoCRMAssegnazione;


		/// <summary>
		/// The state id and DescrizioneStatoTicket are independent fields; changing one raises
		/// notifications for that property only and does not update the other.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "IdStatoTicket" )]
		public int IdStatoTicket
		{
			get
			{
				return this.mIdStatoTicket;
			}
			set
			{
				if ( this.mIdStatoTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "IdStatoTicket" );
					this.mIdStatoTicket = value;
					this.RaiseNotifyPropertyChanged ( "IdStatoTicket" );
				}
			}
		}
		private int mIdStatoTicket;



		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneStatoTicket" )]
		public string DescrizioneStatoTicket
		{
			get
			{
				return this.mDescrizioneStatoTicket;
			}
			set
			{
				if ( this.mDescrizioneStatoTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "DescrizioneStatoTicket" );
					this.mDescrizioneStatoTicket = value;
					this.RaiseNotifyPropertyChanged ( "DescrizioneStatoTicket" );
				}
			}
		}
		private string mDescrizioneStatoTicket;


		/// <summary>
		/// Maps to CodTipologiaTicket, the same column name TipologieTicketEntity uses for its type
		/// code.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodTipologiaTicket" )]
		public string TipologiaTicket
		{
			get
			{
				return this.mTipologiaTicket;
			}
			set
			{
				if ( this.mTipologiaTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "TipologiaTicket" );
					this.mTipologiaTicket = value;
					this.RaiseNotifyPropertyChanged ( "TipologiaTicket" );
				}
			}
		}
		private string mTipologiaTicket;


		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneTipologiaTicket" )]
		public string DescrizioneTipologiaTicket
		{
			get
			{
				return this.mDescrizioneTipologiaTicket;
			}
			set
			{
				if ( this.mDescrizioneTipologiaTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "DescrizioneTipologiaTicket" );
					this.mDescrizioneTipologiaTicket = value;
					this.RaiseNotifyPropertyChanged ( "DescrizioneTipologiaTicket" );
				}
			}
		}
		private string mDescrizioneTipologiaTicket;

		/// <summary>
		/// A fresh or uninitialized row holds this enum's zero value until a different value is
		/// assigned.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "StatoAttivitaCRM" )]
		public Enum.StatoAttivitaCRMCollegata StatoAttivitaCRM
		{
			get
			{
				return this.mStatoAttivitaCRM;
			}
			set
			{
				if ( this.mStatoAttivitaCRM != value )
				{
					this.RaiseNotifyPropertyChanging ( "StatoAttivitaCRM" );
					this.mStatoAttivitaCRM = value;
					this.RaiseNotifyPropertyChanged ( "StatoAttivitaCRM" );
				}
			}
		}
		private Enum.StatoAttivitaCRMCollegata mStatoAttivitaCRM;



		/// <summary>
		/// Id dell'attività collegata
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "IdAttivitaCollegata" )]
		public int IdAttivitaCollegata
		{
			get
			{
				return this.mIdAttivitaCollegata;
			}
			set
			{
				if ( this.mIdAttivitaCollegata != value )
				{
					this.RaiseNotifyPropertyChanging ( "IdAttivitaCollegata" );
					this.mIdAttivitaCollegata = value;
					this.RaiseNotifyPropertyChanged ( "IdAttivitaCollegata" );
				}
			}
		}
		private int mIdAttivitaCollegata;


		/// <summary>
		/// An auto-property with neither notification nor ColumnAttribute: it travels in the data
		/// contract, but setting it raises no changing or changed notice.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public bool IsUltimaAttivita
		{
			get;
			set;
		}

		/// <summary>
		/// AllDayEvent and the members after it, through Location, are data members without a
		/// ColumnAttribute, unlike the column-mapped members above, yet they still raise the usual
		/// notifications.
		/// </summary>
		[System.Runtime.Serialization.DataMember ( )]
		public bool AllDayEvent
		{
			get
			{
				return this.mAllDayEvent;
			}
			set
			{
				if ( this.mAllDayEvent != value )
				{
					this.RaiseNotifyPropertyChanging ( "AllDayEvent" );
					this.mAllDayEvent = value;
					this.RaiseNotifyPropertyChanged ( "AllDayEvent" );
				}
			}
		}
		private bool mAllDayEvent;


		/// <summary>
		/// The enum comparison is by value, so assigning the reminder already held raises no
		/// notification.
		/// </summary>
		[System.Runtime.Serialization.DataMember ( )]
		public Enum.ReminderAttivita ReminderAttivita
		{
			get
			{
				return this.mReminderAttivita;
			}
			set
			{
				if ( this.mReminderAttivita != value )
				{
					this.RaiseNotifyPropertyChanging ( "ReminderAttivita" );
					this.mReminderAttivita = value;
					this.RaiseNotifyPropertyChanged ( "ReminderAttivita" );
				}
			}
		}
		private Enum.ReminderAttivita mReminderAttivita;


		[System.Runtime.Serialization.DataMember ( )]
		public Enum.MostraCome BusyStatus
		{
			get
			{
				return this.mBusyStatus;
			}
			set
			{
				if ( this.mBusyStatus != value )
				{
					this.RaiseNotifyPropertyChanging ( "BusyStatus" );
					this.mBusyStatus = value;
					this.RaiseNotifyPropertyChanged ( "BusyStatus" );
				}
			}
		}
		private Enum.MostraCome mBusyStatus;


		/// <summary>
		/// Subject and Location have no Required marker, so null is a valid stored value and
		/// assigning null over null raises nothing.
		/// </summary>
		[System.Runtime.Serialization.DataMember ( )]
		public string Subject
		{
			get
			{
				return this.mSubject;
			}
			set
			{
				if ( this.mSubject != value )
				{
					this.RaiseNotifyPropertyChanging ( "Subject" );
					this.mSubject = value;
					this.RaiseNotifyPropertyChanged ( "Subject" );
				}
			}
		}
		private string mSubject;


		[System.Runtime.Serialization.DataMember ( )]
		public string Location
		{
			get
			{
				return this.mLocation;
			}
			set
			{
				if ( this.mLocation != value )
				{
					this.RaiseNotifyPropertyChanging ( "Location" );
					this.mLocation = value;
					this.RaiseNotifyPropertyChanged ( "Location" );
				}
			}
		}
		private string mLocation;

		#endregion

	}
}
