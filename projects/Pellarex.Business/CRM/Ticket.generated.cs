/*
 * Models a CRM ticket: customer, reference, product classification codes, state and type, text
 * fields, operator and group, flags, a date range and insertion date and time. It also owns
 * collections of activity rows and profiling rows. Most properties share one setter pattern: skip
 * equal values, otherwise raise a changing notice, write the backing field, then raise a changed
 * notice. Several flags and the mail message list are plain auto-properties with no notification.
 * OnIsValid adds warnings for a missing customer and, when activity management is on, for an empty
 * activity list. Two builder methods copy ticket and activity data into new parameter objects; the
 * activity builder either mirrors an existing row or fills defaults from the ticket and the clock.
 */
namespace Pellarex.CRM {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Runtime.Serialization;
	using Pellarex;
	using Pellarex.Analitica;
	using Pellarex.Common;
	using Pellarex.EstroAF;
	using Pellarex.Enum;
	using Pellarex.Magazzino;
	using orm = Pellarex.EstroAF;

///<summary>
/// Questa classe implementa la Entity MODULO_CRM.Ticket
///</summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class TicketEntity: AbstractCardEntity {
		/// <summary>
		/// Backing fields for the notifying properties; ints start at 0, strings at null, bools at
		/// false, and these defaults are what OnIsValid tests, for example IdAnagrafica == 0
		/// meaning no customer chosen.
		/// </summary>
		private int mIdTicket;
		private int mIdAnagrafica;
		private int mIdRiferimento;
		private bool mAbilitaGestioneDateValidita;
		private string mTipologiaProdotto;
		private string mFamiglia;
		private string mClasseArticolo;
		private int mIdStatoTicket;
		private string mTipologiaTicket;
		private string mTitolo;
		private string mDescrizione;
		private string mRisposta;
		private string mOperatore;
		private String mGruppoCRM;
		private String mNote;
		private bool mGestisciAttivitaTicket;
		private bool mImportatoInIntervento;
		private bool mInviato;
		/// <summary>
		/// StartDate, EndDate and DataInserimentoTicket default to DateTime.MinValue, not null, so
		/// an unset date is that sentinel value.
		/// </summary>
		private DateTime mStartDate;
		private DateTime mEndDate;
		private int mIdDocContratto;
		private int mIdProdotto;
		private DateTime mDataInserimentoTicket;
		private int mStartHour;
		private int mEndHour;
		private string mNoteAttivitaTicket;
		private int mOraInserimentoTicket;

		/// <summary>
		/// The enum field starts at its zero value until StatoChiusura is assigned.
		/// </summary>
		private StatoChiusuraAttivitaOpportunita mStatoChiusura;

		/// <summary>
		/// Restituisce o imposta IdTicket
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="IdTicket" )]
		public int IdTicket {
			get { return mIdTicket; } 

			set {
				// Only a real change raises notifications; re-assigning the same IdTicket is
				// silent.
				if (mIdTicket != value) {
					// Changing fires before the write so handlers can still read the old id;
					// Changed fires after.
					this.RaiseNotifyPropertyChanging( "IdTicket" );
					mIdTicket = value;
					this.RaiseNotifyPropertyChanged( "IdTicket" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdAnagrafica
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdAnagrafica" )]
		public int IdAnagrafica {
			get { return mIdAnagrafica; } 

			set {
				if (mIdAnagrafica != value) {
					this.RaiseNotifyPropertyChanging( "IdAnagrafica" );
					mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged( "IdAnagrafica" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdRiferimento
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdRiferimento" )]
		public int IdRiferimento {
			get { return mIdRiferimento; } 

			set {
				if (mIdRiferimento != value) {
					this.RaiseNotifyPropertyChanging( "IdRiferimento" );
					mIdRiferimento = value;
					this.RaiseNotifyPropertyChanged( "IdRiferimento" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta AbilitaGestioneDateValidita
		/// </summary>		
		[DataMember]
		public bool AbilitaGestioneDateValidita {
			// This property has DataMember but no Column attribute, unlike most properties here,
			// so it is serialized but carries no column name.
			get { return mAbilitaGestioneDateValidita; } 

			set {
				if (mAbilitaGestioneDateValidita != value) {
					this.RaiseNotifyPropertyChanging( "AbilitaGestioneDateValidita" );
					mAbilitaGestioneDateValidita = value;
					this.RaiseNotifyPropertyChanged( "AbilitaGestioneDateValidita" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta TipologiaProdotto
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodTipologiaProdotto" )]
		public string TipologiaProdotto {
			// The property name differs from the stored name: Column gives CodTipologiaProdotto,
			// just as Famiglia maps to CodFamiglia, ClasseArticolo to CodClasse, Operatore to
			// CodOperaio and GruppoCRM to CodiceGruppo.
			get { return mTipologiaProdotto; } 

			set {
				if (mTipologiaProdotto != value) {
					this.RaiseNotifyPropertyChanging( "TipologiaProdotto" );
					mTipologiaProdotto = value;
					this.RaiseNotifyPropertyChanged( "TipologiaProdotto" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Famiglia
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodFamiglia" )]
		public string Famiglia {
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
		/// Restituisce o imposta ClasseArticolo
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodClasse" )]
		public string ClasseArticolo {
			get { return mClasseArticolo; } 

			set {
				if (mClasseArticolo != value) {
					this.RaiseNotifyPropertyChanging( "ClasseArticolo" );
					mClasseArticolo = value;
					this.RaiseNotifyPropertyChanged( "ClasseArticolo" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdStatoTicket
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="IdStatoTicket" )]
		public int IdStatoTicket {
			get { return mIdStatoTicket; } 

			set {
				if (mIdStatoTicket != value) {
					this.RaiseNotifyPropertyChanging( "IdStatoTicket" );
					mIdStatoTicket = value;
					this.RaiseNotifyPropertyChanged( "IdStatoTicket" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta TipologiaTicket
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="CodTipologiaTicket" )]
		public string TipologiaTicket {
			get { return mTipologiaTicket; } 

			set {
				if (mTipologiaTicket != value) {
					this.RaiseNotifyPropertyChanging( "TipologiaTicket" );
					mTipologiaTicket = value;
					this.RaiseNotifyPropertyChanged( "TipologiaTicket" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Titolo
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="Titolo" )]
		public string Titolo {
			get { return mTitolo; } 

			set {
				if (mTitolo != value) {
					this.RaiseNotifyPropertyChanging( "Titolo" );
					mTitolo = value;
					this.RaiseNotifyPropertyChanged( "Titolo" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Descrizione
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="Descrizione" )]
		public string Descrizione {
			get { return mDescrizione; } 

			set {
				if (mDescrizione != value) {
					this.RaiseNotifyPropertyChanging( "Descrizione" );
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged( "Descrizione" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Risposta
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="Risposta" )]
		public string Risposta {
			get { return mRisposta; } 

			set {
				if (mRisposta != value) {
					this.RaiseNotifyPropertyChanging( "Risposta" );
					mRisposta = value;
					this.RaiseNotifyPropertyChanged( "Risposta" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Operatore
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodOperaio" )]
		public string Operatore {
			get { return mOperatore; } 

			set {
				if (mOperatore != value) {
					this.RaiseNotifyPropertyChanging( "Operatore" );
					mOperatore = value;
					this.RaiseNotifyPropertyChanged( "Operatore" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta GruppoCRM
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="CodiceGruppo" )]
		public  String GruppoCRM {
			get { return mGruppoCRM; } 

			set {
				if (mGruppoCRM != value) {
					this.RaiseNotifyPropertyChanging( "GruppoCRM" );
					mGruppoCRM = value;
					this.RaiseNotifyPropertyChanged( "GruppoCRM" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Note
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="Note" )]
		public  String Note {
			get { return mNote; } 

			set {
				if (mNote != value) {
					this.RaiseNotifyPropertyChanging( "Note" );
					mNote = value;
					this.RaiseNotifyPropertyChanged( "Note" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta GestisciAttivitaTicket
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="GestisciAttivitaTicket" )]
		public bool GestisciAttivitaTicket {
			get { return mGestisciAttivitaTicket; } 

			set {
				if (mGestisciAttivitaTicket != value) {
					this.RaiseNotifyPropertyChanging( "GestisciAttivitaTicket" );
					mGestisciAttivitaTicket = value;
					this.RaiseNotifyPropertyChanged( "GestisciAttivitaTicket" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta ImportatoInIntervento
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="ImportatoInIntervento" )]
		public bool ImportatoInIntervento {
			get { return mImportatoInIntervento; } 

			set {
				if (mImportatoInIntervento != value) {
					this.RaiseNotifyPropertyChanging( "ImportatoInIntervento" );
					mImportatoInIntervento = value;
					this.RaiseNotifyPropertyChanged( "ImportatoInIntervento" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta Inviato
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="Inviato" )]
		public bool Inviato {
			get { return mInviato; } 

			set {
				if (mInviato != value) {
					this.RaiseNotifyPropertyChanging( "Inviato" );
					mInviato = value;
					this.RaiseNotifyPropertyChanged( "Inviato" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta StartDate
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="DataInizio" )]
		public DateTime StartDate {
			// StartDate and EndDate map to DataInizio and DataFine; no check here keeps EndDate on
			// or after StartDate.
			get { return mStartDate; } 

			set {
				if (mStartDate != value) {
					this.RaiseNotifyPropertyChanging( "StartDate" );
					mStartDate = value;
					this.RaiseNotifyPropertyChanged( "StartDate" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta EndDate
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="DataFine" )]
		public DateTime EndDate {
			get { return mEndDate; } 

			set {
				if (mEndDate != value) {
					this.RaiseNotifyPropertyChanging( "EndDate" );
					mEndDate = value;
					this.RaiseNotifyPropertyChanged( "EndDate" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdDocContratto
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdDocContratto" )]
		public int IdDocContratto {
			get { return mIdDocContratto; } 

			set {
				if (mIdDocContratto != value) {
					this.RaiseNotifyPropertyChanging( "IdDocContratto" );
					mIdDocContratto = value;
					this.RaiseNotifyPropertyChanged( "IdDocContratto" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdProdotto
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdProdotto" )]
		public int IdProdotto {
			get { return mIdProdotto; } 

			set {
				if (mIdProdotto != value) {
					this.RaiseNotifyPropertyChanging( "IdProdotto" );
					mIdProdotto = value;
					this.RaiseNotifyPropertyChanged( "IdProdotto" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta DataInserimentoTicket
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="DataInserimentoTicket" )]
		public DateTime DataInserimentoTicket {
			get { return mDataInserimentoTicket; } 

			set {
				if (mDataInserimentoTicket != value) {
					this.RaiseNotifyPropertyChanging( "DataInserimentoTicket" );
					mDataInserimentoTicket = value;
					this.RaiseNotifyPropertyChanged( "DataInserimentoTicket" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta StartHour
		/// </summary>		
		[DataMember]
		public int StartHour {
			// StartHour and EndHour have no Column attribute and their setters do not range-check,
			// so any int is stored.
			get { return mStartHour; } 

			set {
				if (mStartHour != value) {
					this.RaiseNotifyPropertyChanging( "StartHour" );
					mStartHour = value;
					this.RaiseNotifyPropertyChanged( "StartHour" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta EndHour
		/// </summary>		
		[DataMember]
		public int EndHour {
			get { return mEndHour; } 

			set {
				if (mEndHour != value) {
					this.RaiseNotifyPropertyChanging( "EndHour" );
					mEndHour = value;
					this.RaiseNotifyPropertyChanged( "EndHour" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta NoteAttivitaTicket
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		public string NoteAttivitaTicket {
			// NoteAttivitaTicket is notified like the others but has no Column attribute, only
			// NoTemplate.
			get { return mNoteAttivitaTicket; } 

			set {
				if (mNoteAttivitaTicket != value) {
					this.RaiseNotifyPropertyChanging( "NoteAttivitaTicket" );
					mNoteAttivitaTicket = value;
					this.RaiseNotifyPropertyChanged( "NoteAttivitaTicket" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta GestioneFiltriAttivitaTicket
		/// </summary>		
		[DataMember]
		public bool GestioneFiltriAttivitaTicket { get; set; }

		/// <summary>
		/// Restituisce o imposta AttivitaTicketPerAltri
		/// </summary>		
		[DataMember]
		public bool AttivitaTicketPerAltri { get; set; }

		/// <summary>
		/// Restituisce o imposta OperatoreUtenteLogin
		/// </summary>		
		[DataMember]
		public string OperatoreUtenteLogin { get; set; }

		/// <summary>
		/// Restituisce o imposta AbilitazioneGruppoOperatore
		/// </summary>		
		[DataMember]
		public bool AbilitazioneGruppoOperatore { get; set; }

		/// <summary>
		/// Restituisce o imposta AbilitazioneInserimentoModificaCancellazione
		/// </summary>		
		[DataMember]
		public bool AbilitazioneInserimentoModificaCancellazione { get; set; }

		/// <summary>
		/// Restituisce o imposta MessaggioInvioMail
		/// </summary>		
		[DataMember]
		public List<MessageItem> MessaggioInvioMail { get; set; }

		/// <summary>
		/// Restituisce o imposta OraInserimentoTicket
		/// </summary>		
		[DataMember]
		public int OraInserimentoTicket {
			// Backed and notified again, unlike the auto-properties just above, which raise no
			// notification when set; OraInserimentoTicket likewise carries no Column attribute.
			get { return mOraInserimentoTicket; } 

			set {
				if (mOraInserimentoTicket != value) {
					this.RaiseNotifyPropertyChanging( "OraInserimentoTicket" );
					mOraInserimentoTicket = value;
					this.RaiseNotifyPropertyChanged( "OraInserimentoTicket" );
				}
			}
		}

		/// <summary>
		/// Adds warnings to the caller's list instead of throwing; both checks run independently,
		/// so a ticket can yield zero, one or two messages.
		/// </summary>
		protected override void OnIsValid( MessageList messageList ) {

			// 0 is the default of the int field, so an untouched ticket always triggers the
			// missing-customer warning.
			if (IdAnagrafica == 0) {
				messageList.Add( new MessageItem( "Inserire il Cliente", -1, "IdAnagrafica", MessageType.Warning ) );
			}

			// The count check runs only when GestisciAttivitaTicket is true; with the flag false
			// an empty activity list is accepted.
			if (GestisciAttivitaTicket && RigheAttivitaTicket.Count == 0) {
				messageList.Add( new MessageItem( "Non è possibile inserire un Ticket senza Attività", -1, MessageType.Warning ) );
			}
		}

		/// <summary>
		/// Activity rows owned by the ticket; OnIsValid, GeneraDescrizioneTicketParamEntity and the
		/// callers of GeneraAttivitaTicketParamEntity read from this collection.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaAttivitaTicket> RigheAttivitaTicket { get; set; }

		/// <summary>
		/// Profiling rows of the ticket, each a RigaProfilazioneTicket with its own ticket id, row
		/// id and row number.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaProfilazioneTicket> RigheProfilazioneTicket { get; set; }

		/// <summary>
		/// Restituisce o imposta StatoChiusura
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="StatoChiusura" )]
		public StatoChiusuraAttivitaOpportunita StatoChiusura {
			// The closing state is backed and notified; NoTemplate and Column both apply, with the
			// column named StatoChiusura.
			get { return mStatoChiusura; } 

			set {
				if (mStatoChiusura != value) {
					this.RaiseNotifyPropertyChanging( "StatoChiusura" );
					mStatoChiusura = value;
					this.RaiseNotifyPropertyChanged( "StatoChiusura" );
				}
			}
		}

		/// <summary>
		/// Builds a new description parameter object from the current title, description, response
		/// and activity rows.
		/// </summary>
		public  DescrizioneTicketParamEntity GeneraDescrizioneTicketParamEntity() {

			// ToList copies the current rows into a separate list, so later adds or removes on
			// RigheAttivitaTicket do not change the parameter object.
			return new DescrizioneTicketParamEntity {
				Descrizione = Descrizione,
				Titolo = Titolo,
				Risposta = Risposta,
				RigheAttivitaTicket = RigheAttivitaTicket.ToList()
			};
		}


		/// <summary>
		/// Builds activity parameters either from an existing row or, when the row is null, from
		/// ticket defaults and the current time; in both cases the ticket-level fields after the
		/// branch are added at the end.
		/// </summary>
		public virtual AttivitaTicketParamEntity GeneraAttivitaTicketParamEntity(RigaAttivitaTicket rigaAttivita) {

			AttivitaTicketParamEntity Result = new AttivitaTicketParamEntity();

			// A non-null row is copied field by field, including its own group, operator, type and
			// state, which take precedence over the ticket's values.
			if (rigaAttivita != null) {
				Result.IdAttivita = rigaAttivita.IdAttivita;
				Result.CodiceAttivitaTicket = rigaAttivita.CodiceAttivitaTicket;
				Result.DescrizioneCodiceAttivitaTicket = rigaAttivita.DescrizioneCodiceAttivitaTicket;
				Result.GruppoCRM = rigaAttivita.GruppoCRM;
				Result.DescrizioneGruppoCRM = rigaAttivita.DescrizioneGruppoCRM;
				Result.Operatore = rigaAttivita.Operatore;
				Result.DescrizioneOperatore = rigaAttivita.DescrizioneOperatore;
				Result.GruppoCRMAssegnazione = rigaAttivita.GruppoCRMAssegnazione;
				Result.DescrizioneGruppoCRMAssegnazione = rigaAttivita.DescrizioneGruppoCRMAssegnazione;
				Result.OperatoreAssegnazione = rigaAttivita.OperatoreAssegnazione;
				Result.DescrizioneOperatoreAssegnazione = rigaAttivita.DescrizioneOperatoreAssegnazione;
				Result.TipologiaTicket = rigaAttivita.TipologiaTicket;
				Result.DescrizioneTipologiaTicket = rigaAttivita.DescrizioneTipologiaTicket;
				Result.IdStatoTicket = rigaAttivita.IdStatoTicket;
				Result.DescrizioneStatoTicket = rigaAttivita.DescrizioneStatoTicket;
				Result.DescrizioneAttivita = rigaAttivita.Descrizione;
				Result.DataInizio = rigaAttivita.DataInizio;
				Result.OraInizio = rigaAttivita.OraInizio;
				Result.DataFine = rigaAttivita.DataFine;
				Result.OraFine = rigaAttivita.OraFine;

				Result.AllDayEvent = rigaAttivita.AllDayEvent;
				Result.BusyStatus = rigaAttivita.BusyStatus;
				Result.ReminderAttivita = rigaAttivita.ReminderAttivita;
				Result.Subject = rigaAttivita.Subject;
				Result.Location = rigaAttivita.Location;

				// A row still in the Added state has never been saved, so IsModifica is false; any
				// other state marks the activity as an edit of an existing one.
				if (rigaAttivita.State == Pellarex.EstroAF.EntityState.Added) {
					Result.IsModifica = false;
				} else {
					Result.IsModifica = true;
				}
			} else {
				// With no row, the new activity inherits group, operator, type and state from the
				// ticket itself.
				Result.GruppoCRM = this.GruppoCRM;
				Result.Operatore = Operatore;
				Result.TipologiaTicket = this.TipologiaTicket;
				Result.IdStatoTicket = IdStatoTicket;

				// Both dates use the application date from UserContext, not the system date, with
				// the time part dropped.
				Result.DataInizio = UserContext.Current.DataApplicazione.Date;
				// Times are seconds since midnight: at 14:20 OraInizio is 14*3600 + 20*60 = 51600.
				Result.OraInizio = (DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60);
				Result.DataFine = UserContext.Current.DataApplicazione.Date;
				// Thirty minutes are added to the minute before multiplying, so at 14:20 OraFine
				// is 14*3600 + 50*60 = 53400; nothing wraps the hour or day, so 23:45 gives 87300.
				Result.OraFine = (DateTime.Now.Hour * 3600) + ((DateTime.Now.Minute + 30) * 60);
			}

			// These ticket fields are set on every call, after the branch, so they are present
			// whether the activity came from a row or from defaults.
			Result.TipologiaProdotto = this.TipologiaProdotto;
			Result.DescrizioneRisposta = this.Risposta;
			Result.Descrizione = Descrizione;
			Result.AbilitazioneGruppoOperatore = AbilitazioneGruppoOperatore;
			Result.IdAnagrafica = this.IdAnagrafica;
			return Result;
		}
	}
}
