/*
 * Defines serializable row types for an assistance dashboard: one for intervention documents, one
 * for tickets and one for ticket activities, plus a plain parameter object. Each row class derives
 * from AbstractTempTableItem. Each pairs every private field with a property tagged DataMember for
 * data-contract serialization and Column with the column name it maps to. Each setter is guarded
 * so the base class's changing and changed notifications fire only when the stored value actually
 * differs. The parameter class is serialized with the same contract namespace but uses
 * auto-properties with no notification.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	/// <summary>
	/// The namespace URI becomes the XML namespace of this type's data contract; all four classes
	/// in the file use the same one, so their serialized elements share it.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaInterventoCruscottoGestioneAssistenza : AbstractTempTableItem
	{
		/// <summary>
		/// Backing field; within this class it is written only inside the property setter, which
		/// keeps the notifications in step with every change.
		/// </summary>
		private int mIdDocumento;
		/// <summary>
		/// The Column name differs from the property name here. Renaming the property changes the
		/// serialized member name, since DataMember has no Name, but leaves the column binding
		/// alone; editing the Column name does the reverse.
		/// </summary>
		[DataMember,
		Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			// Every setter in this file follows the same order: compare, raise changing, assign,
			// raise changed. The string passed to both raise calls is a literal that must match
			// the property name exactly, and a rename will not update it.
			set
			{
				if (mIdDocumento != value)
				{
					// Changing is raised while the field still holds the old value and Changed
					// after the assignment, so listeners can observe both states.
					this.RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		private DateTime mDataRegistrazione;
		[DataMember,
		Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get
			{
				return mDataRegistrazione;
			}
			set
			{
				// DateTime inequality compares ticks only, so a value with the same ticks but a
				// different Kind counts as unchanged. No events fire and the old Kind is kept.
				if (mDataRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		private string mRagioneSociale;
		[DataMember,
		Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get
			{
				return mRagioneSociale;
			}
			set
			{
				// String != compares content, not reference, so assigning an equal string is a
				// no-op. Null and empty differ, so going from null to "" raises both events.
				if (mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}


		private string mNumeroDocumento;
		[DataMember,
		Column(Name = "NumeroDocumento")]
		public string NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				if (mNumeroDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		private DateTime mDataDocumento;
		[DataMember,
		Column(Name = "DataDocumento")]
		public DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				if (mDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		private string mDivisa;
		/// <summary>
		/// The column is CodDivisa while the property and its serialized member are named Divisa.
		/// </summary>
		[DataMember,
		Column(Name = "CodDivisa")]
		public string Divisa
		{
			get
			{
				return mDivisa;
			}
			set
			{
				if (mDivisa != value)
				{
					this.RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					this.RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}

		private decimal mTotaleImponibile;
		[DataMember,
		Column(Name = "TotImponibile")]
		public decimal TotaleImponibile
		{
			get
			{
				return mTotaleImponibile;
			}
			set
			{
				// Decimal comparison ignores scale: setting 10.00m over a stored 10.0m finds them
				// equal, raises nothing, and the field keeps its one-decimal scale.
				if (mTotaleImponibile != value)
				{
					this.RaiseNotifyPropertyChanging("TotaleImponibile");
					mTotaleImponibile = value;
					this.RaiseNotifyPropertyChanged("TotaleImponibile");
				}
			}
		}

		private decimal mTotaleImposta;
		[DataMember,
		Column(Name = "TotImposta")]
		public decimal TotaleImposta
		{
			get
			{
				return mTotaleImposta;
			}
			set
			{
				if (mTotaleImposta != value)
				{
					this.RaiseNotifyPropertyChanging("TotaleImposta");
					mTotaleImposta = value;
					this.RaiseNotifyPropertyChanged("TotaleImposta");
				}
			}
		}

		/// <summary>
		/// No setter relates TotaleImponibile, TotaleImposta and TotaleDocumento; each is stored
		/// independently, so any consistency between them depends on whoever fills the row.
		/// </summary>
		private decimal mTotaleDocumento;
		[DataMember,
		Column(Name = "TotDocumento")]
		public decimal TotaleDocumento
		{
			get
			{
				return mTotaleDocumento;
			}
			set
			{
				if (mTotaleDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TotaleDocumento");
					mTotaleDocumento = value;
					this.RaiseNotifyPropertyChanged("TotaleDocumento");
				}
			}
		}

		private string mStatoDocumento;
		[DataMember,
		Column(Name = "StatoDocumento")]
		public string StatoDocumento
		{
			get
			{
				return mStatoDocumento;
			}
			set
			{
				if (mStatoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("StatoDocumento");
					mStatoDocumento = value;
					this.RaiseNotifyPropertyChanged("StatoDocumento");
				}
			}
		}

		private string mCondizioneGeneraleFornitura;
		[DataMember,
		Column(Name = "CondizioneGeneraleFornitura")]
		public string CondizioneGeneraleFornitura
		{
			get
			{
				return mCondizioneGeneraleFornitura;
			}
			set
			{
				if (mCondizioneGeneraleFornitura != value)
				{
					this.RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura");
					mCondizioneGeneraleFornitura = value;
					this.RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura");
				}
			}
		}

		private string mUtente;
		[DataMember,
		Column(Name = "Utente")]
		public string Utente
		{
			get
			{
				return mUtente;
			}
			set
			{
				if (mUtente != value)
				{
					this.RaiseNotifyPropertyChanging("Utente");
					mUtente = value;
					this.RaiseNotifyPropertyChanged("Utente");
				}
			}
		}

		private DateTime mUltimaModifica;
		[DataMember,
		Column(Name = "UltimaModifica")]
		public DateTime UltimaModifica
		{
			get
			{
				return mUltimaModifica;
			}
			set
			{
				if (mUltimaModifica != value)
				{
					this.RaiseNotifyPropertyChanging("UltimaModifica");
					mUltimaModifica = value;
					this.RaiseNotifyPropertyChanged("UltimaModifica");
				}
			}
		}

		/// <summary>
		/// NumeroContratto appears on both the intervention row and the ticket row, bound to the
		/// same column name.
		/// </summary>
		private string mNumeroContratto;
		[DataMember,
		Column(Name = "NumeroContratto")]
		public string NumeroContratto
		{
			get
			{
				return mNumeroContratto;
			}
			set
			{
				if (mNumeroContratto != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroContratto");
					mNumeroContratto = value;
					this.RaiseNotifyPropertyChanged("NumeroContratto");
				}
			}
		}
	}

	#region RigaTicketCruscottoGestioneAssistenza

	/// <summary>
	/// Ticket row carrying both IdDocumento, bound to the same IdDoc column as the intervention
	/// row, and IdTicket, the same column name the activity row uses.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaTicketCruscottoGestioneAssistenza : AbstractTempTableItem
	{
		private int mIdDocumento;
		[DataMember,
		 Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				if (mIdDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		private int mIdTicket;
		/// <summary>
		/// DataMember(Name = "T4") makes this member serialize as T4 instead of IdTicket, so any
		/// client or stored payload must use T4. NoTemplate is a project attribute also placed on
		/// the activity row's Descrizione.
		/// </summary>
		[NoTemplate, DataMember(Name = "T4"),
		 Column(Name = "IdTicket")]
		public int IdTicket
		{
			get
			{
				return mIdTicket;
			}
			set
			{
				if (mIdTicket != value)
				{
					this.RaiseNotifyPropertyChanging("IdTicket");
					mIdTicket = value;
					this.RaiseNotifyPropertyChanged("IdTicket");
				}
			}
		}

		private DateTime mDataInserimento;
		[DataMember,
		 Column(Name = "DataInserimento")]
		public DateTime DataInserimento
		{
			get
			{
				return mDataInserimento;
			}
			set
			{
				if (mDataInserimento != value)
				{
					this.RaiseNotifyPropertyChanging("DataInserimento");
					mDataInserimento = value;
					this.RaiseNotifyPropertyChanged("DataInserimento");
				}
			}
		}

		private string mRagioneSociale;
		[DataMember,
		 Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get
			{
				return mRagioneSociale;
			}
			set
			{
				if (mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		private string mTitolo;
		[DataMember,
		 Column(Name = "Titolo")]
		public string Titolo
		{
			get
			{
				return mTitolo;
			}
			set
			{
				if (mTitolo != value)
				{
					this.RaiseNotifyPropertyChanging("Titolo");
					mTitolo = value;
					this.RaiseNotifyPropertyChanged("Titolo");
				}
			}
		}

		private string mDescrizione;
		[DataMember,
		 Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if (mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		private string mRisposta;
		[DataMember,
		 Column(Name = "Risposta")]
		public string Risposta
		{
			get
			{
				return mRisposta;
			}
			set
			{
				if (mRisposta != value)
				{
					this.RaiseNotifyPropertyChanging("Risposta");
					mRisposta = value;
					this.RaiseNotifyPropertyChanged("Risposta");
				}
			}
		}

		private string mOperatore;
		[DataMember,
		 Column(Name = "Operatore")]
		public string Operatore
		{
			get
			{
				return mOperatore;
			}
			set
			{
				if (mOperatore != value)
				{
					this.RaiseNotifyPropertyChanging("Operatore");
					mOperatore = value;
					this.RaiseNotifyPropertyChanged("Operatore");
				}
			}
		}

		private string mGruppoCRM;
		/// <summary>
		/// The GruppoCRM property is bound to a column named just Gruppo.
		/// </summary>
		[DataMember,
		 Column(Name = "Gruppo")]
		public string GruppoCRM
		{
			get
			{
				return mGruppoCRM;
			}
			set
			{
				if (mGruppoCRM != value)
				{
					this.RaiseNotifyPropertyChanging("GruppoCRM");
					mGruppoCRM = value;
					this.RaiseNotifyPropertyChanged("GruppoCRM");
				}
			}
		}

		private string mStatoTicket;
		[DataMember,
		 Column(Name = "StatoTicket")]
		public string StatoTicket
		{
			get
			{
				return mStatoTicket;
			}
			set
			{
				if (mStatoTicket != value)
				{
					this.RaiseNotifyPropertyChanging("StatoTicket");
					mStatoTicket = value;
					this.RaiseNotifyPropertyChanged("StatoTicket");
				}
			}
		}

		private string mTipologiaTicket;
		[DataMember,
		 Column(Name = "TipologiaTicket")]
		public string TipologiaTicket
		{
			get
			{
				return mTipologiaTicket;
			}
			set
			{
				if (mTipologiaTicket != value)
				{
					this.RaiseNotifyPropertyChanging("TipologiaTicket");
					mTipologiaTicket = value;
					this.RaiseNotifyPropertyChanged("TipologiaTicket");
				}
			}
		}
		private string mNumeroContratto;
		[DataMember,
		 Column(Name = "NumeroContratto")]
		public string NumeroContratto
		{
			get
			{
				return mNumeroContratto;
			}
			set
			{
				if (mNumeroContratto != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroContratto");
					mNumeroContratto = value;
					this.RaiseNotifyPropertyChanged("NumeroContratto");
				}
			}
		}
	}

	#endregion

	#region RigaAttivitaTicketCruscottoGestioneAssistenza

	/// <summary>
	/// Activity row with no IdDocumento. Its IdTicket is serialized under its own name, not T4, so
	/// the ticket id does not share a serialized name across the ticket and activity rows.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaAttivitaTicketCruscottoGestioneAssistenza : AbstractTempTableItem
	{
		private int mIdTicket;
		[DataMember,
		 Column(Name = "IdTicket")]
		public int IdTicket
		{
			get
			{
				return mIdTicket;
			}
			set
			{
				if (mIdTicket != value)
				{
					this.RaiseNotifyPropertyChanging("IdTicket");
					mIdTicket = value;
					this.RaiseNotifyPropertyChanged("IdTicket");
				}
			}
		}

		/// <summary>
		/// NrRiga is stored exactly as given; zero, negative and repeated values are all accepted
		/// by the setter.
		/// </summary>
		private int mNrRiga;
		[DataMember,
		 Column(Name = "NrRiga")]
		public int NrRiga
		{
			get
			{
				return mNrRiga;
			}
			set
			{
				if (mNrRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					this.RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		private DateTime mDataInizio;
		[DataMember,
		 Column(Name = "DataInizio")]
		public DateTime DataInizio
		{
			get
			{
				return mDataInizio;
			}
			set
			{
				if (mDataInizio != value)
				{
					this.RaiseNotifyPropertyChanging("DataInizio");
					mDataInizio = value;
					this.RaiseNotifyPropertyChanged("DataInizio");
				}
			}
		}

		private DateTime mDataFine;
		[DataMember,
		 Column(Name = "DataFine")]
		public DateTime DataFine
		{
			get
			{
				return mDataFine;
			}
			set
			{
				if (mDataFine != value)
				{
					this.RaiseNotifyPropertyChanging("DataFine");
					mDataFine = value;
					this.RaiseNotifyPropertyChanged("DataFine");
				}
			}
		}

		/// <summary>
		/// Start and end times are plain ints kept separate from the DataInizio and DataFine
		/// DateTime values. The setters store them as given, with no range check and no check that
		/// the end follows the start.
		/// </summary>
		private int mOraInizio;
		[DataMember,
		 Column(Name = "OraInizio")]
		public int OraInizio
		{
			get
			{
				return mOraInizio;
			}
			set
			{
				if (mOraInizio != value)
				{
					this.RaiseNotifyPropertyChanging("OraInizio");
					mOraInizio = value;
					this.RaiseNotifyPropertyChanged("OraInizio");
				}
			}
		}

		private int mOraFine;
		[DataMember,
		 Column(Name = "OraFine")]
		public int OraFine
		{
			get
			{
				return mOraFine;
			}
			set
			{
				if (mOraFine != value)
				{
					this.RaiseNotifyPropertyChanging("OraFine");
					mOraFine = value;
					this.RaiseNotifyPropertyChanged("OraFine");
				}
			}
		}

		private string mDescrizioneCodiceAttivitaTicket;
		/// <summary>
		/// Column DescrizioneCodiceAttivita drops the Ticket suffix that the property name carries.
		/// </summary>
		[DataMember,
		 Column(Name = "DescrizioneCodiceAttivita")]
		public string DescrizioneCodiceAttivitaTicket
		{
			get
			{
				return mDescrizioneCodiceAttivitaTicket;
			}
			set
			{
				if (mDescrizioneCodiceAttivitaTicket != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneCodiceAttivitaTicket");
					mDescrizioneCodiceAttivitaTicket = value;
					this.RaiseNotifyPropertyChanged("DescrizioneCodiceAttivitaTicket");
				}
			}
		}

		private string mDescrizione;
		/// <summary>
		/// Within this class, NoTemplate appears only here, on Descrizione, and on no other
		/// activity member.
		/// </summary>
		[DataMember,
		 NoTemplate,
		 Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if (mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		private string mDescrizioneOperatore;
		[DataMember,
		 Column(Name = "DescrizioneOperatore")]
		public string DescrizioneOperatore
		{
			get
			{
				return mDescrizioneOperatore;
			}
			set
			{
				if (mDescrizioneOperatore != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneOperatore");
					mDescrizioneOperatore = value;
					this.RaiseNotifyPropertyChanged("DescrizioneOperatore");
				}
			}
		}

		private string mDescrizioneGruppoCRM;
		[DataMember,
		 Column(Name = "DescrizioneGruppoCRM")]
		public string DescrizioneGruppoCRM
		{
			get
			{
				return mDescrizioneGruppoCRM;
			}
			set
			{
				if (mDescrizioneGruppoCRM != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneGruppoCRM");
					mDescrizioneGruppoCRM = value;
					this.RaiseNotifyPropertyChanged("DescrizioneGruppoCRM");
				}
			}
		}

		private string mDescrizioneOperatoreAssegnazione;
		/// <summary>
		/// Both Assegnazione properties bind to columns shortened to Ass: DescrizioneOperatoreAss
		/// here and DescrizioneGruppoCRMAss below.
		/// </summary>
		[DataMember,
		 Column(Name = "DescrizioneOperatoreAss")]
		public string DescrizioneOperatoreAssegnazione
		{
			get
			{
				return mDescrizioneOperatoreAssegnazione;
			}
			set
			{
				if (mDescrizioneOperatoreAssegnazione != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneOperatoreAssegnazione");
					mDescrizioneOperatoreAssegnazione = value;
					this.RaiseNotifyPropertyChanged("DescrizioneOperatoreAssegnazione");
				}
			}
		}

		private string mDescrizioneGruppoCRMAssegnazione;
		[DataMember,
		 Column(Name = "DescrizioneGruppoCRMAss")]
		public string DescrizioneGruppoCRMAssegnazione
		{
			get
			{
				return mDescrizioneGruppoCRMAssegnazione;
			}
			set
			{
				if (mDescrizioneGruppoCRMAssegnazione != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneGruppoCRMAssegnazione");
					mDescrizioneGruppoCRMAssegnazione = value;
					this.RaiseNotifyPropertyChanged("DescrizioneGruppoCRMAssegnazione");
				}
			}
		}

		private string mDescrizioneStatoTicket;
		[DataMember,
		 Column(Name = "DescrizioneStatoTicket")]
		public string DescrizioneStatoTicket
		{
			get
			{
				return mDescrizioneStatoTicket;
			}
			set
			{
				if (mDescrizioneStatoTicket != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneStatoTicket");
					mDescrizioneStatoTicket = value;
					this.RaiseNotifyPropertyChanged("DescrizioneStatoTicket");
				}
			}
		}

		private string mDescrizioneTipologiaTicket;
		[DataMember,
		 Column(Name = "DescrizioneTipologiaTicket")]
		public string DescrizioneTipologiaTicket
		{
			get
			{
				return mDescrizioneTipologiaTicket;
			}
			set
			{
				if (mDescrizioneTipologiaTicket != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneTipologiaTicket");
					mDescrizioneTipologiaTicket = value;
					this.RaiseNotifyPropertyChanged("DescrizioneTipologiaTicket");
				}
			}
		}

	}

	#endregion

	/// <summary>
	/// Parameter object not derived from AbstractTempTableItem, with no Column mappings and no
	/// change notifications, only data-contract members. Unset properties keep CLR defaults, so
	/// DataInizio and DataFine are DateTime.MinValue and both ids are 0.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ParametriAperturaCruscottoGestioneAssistenza
	{
		[DataMember]
		public int IdAnagrafica { get; set; }

		[DataMember]
		public DateTime DataInizio { get; set; }

		[DataMember]
		public DateTime DataFine { get; set; }

		/// <summary>
		/// Enum here cannot be System.Enum, which has no nested types; it resolves to a project
		/// type named Enum that holds this enumeration.
		/// </summary>
		[DataMember]
		public Enum.StatoChiusuraAttivitaOpportunita StatoChiusura { get; set; }

		/// <summary>
		/// IdStatoTicket is a plain int with no validation, and it stays 0 when the caller does not
		/// set it.
		/// </summary>
		[DataMember]
		public int IdStatoTicket { get; set; }
	}
}
