/*
 * Holds the filter values and results of a CRM activity dashboard as one data-contract object.
 * Dates, identifiers and enums describe what to show, while DettaglioAttivita, GraficoAttivita and
 * GraficoAttivitaEtichetta hold the detail table and the chart series. Every property except
 * AttivitaPerAltri keeps a private backing field and a setter that compares first, then passes its
 * own name to the base class's RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged around
 * the write. Because the members are DataMember properties, DataContractSerializer assigns them
 * through these same setters when deserializing, so the notification runs then too.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	/// <summary>
	/// Dashboard filter and result model. Each notifying setter raises Changing before and Changed
	/// after writing, and only when != reports a difference.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CruscottoCRMAttivitaEntity : AbstractDataViewEntity
	{
		/// <summary>
		/// Starts as DateTime.MinValue. The setter's != compares only Ticks, so assigning the same
		/// instant with a different DateTimeKind raises no events and keeps the stored Kind.
		/// </summary>
		private DateTime mDataInizio;
		/// <summary>
		/// The members tagged DataParameter with Group Refresh are DataInizio, DataFine,
		/// IdAnagrafica, LabelID, ScheduleID, IdStatoAttivita, TipoStatoAttivita and IdOpportunita.
		/// TipoAnagrafica, Operatore, Etichetta and the rest are outside that group.
		/// </summary>
		[DataMember,
		DataParameter(Group = "Refresh")]
		public DateTime DataInizio
		{
			get
			{
				return mDataInizio;
			}
			set
			{
				// The guard keeps repeated assignments silent: setting the same date twice raises
				// the pair only on the first call.
				if (mDataInizio != value)
				{
					// This is raised before the write, so a handler that reads DataInizio here
					// still gets the old value. The string must match the property name exactly,
					// because nothing checks it at compile time.
					this.RaiseNotifyPropertyChanging("DataInizio");
					mDataInizio = value;
					// This is raised after the write, so handlers see the new value.
					this.RaiseNotifyPropertyChanged("DataInizio");
				}
			}
		}

		private DateTime mDataFine;
		[DataMember,
		DataParameter(Group = "Refresh")]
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
		/// Zero is the default for this and the other int identifiers, so assigning 0 on a fresh
		/// instance raises no events.
		/// </summary>
		private int mIdAnagrafica;
		[DataMember,
		DataParameter(Group = "Refresh")]
		public int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;
			}
			set
			{
				if (mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		/// <summary>
		/// Enum values compare by their underlying number, so a cast integer that names no defined
		/// member still counts as a change and is stored.
		/// </summary>
		private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
		[DataMember]
		public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
		{
			get
			{
				return mTipoAnagrafica;
			}
			set
			{
				if (mTipoAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("TipoAnagrafica");
					mTipoAnagrafica = value;
					this.RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		private int mLabelID;
		[DataMember,
		DataParameter(Group = "Refresh")]
		public int LabelID
		{
			get
			{
				return mLabelID;
			}
			set
			{
				if (mLabelID != value)
				{
					this.RaiseNotifyPropertyChanging("LabelID");
					mLabelID = value;
					this.RaiseNotifyPropertyChanged("LabelID");
				}
			}
		}

		private int mScheduleID;
		[DataMember,
		DataParameter(Group = "Refresh")]
		public int ScheduleID
		{
			get
			{
				return mScheduleID;
			}
			set
			{
				if (mScheduleID != value)
				{
					this.RaiseNotifyPropertyChanging("ScheduleID");
					mScheduleID = value;
					this.RaiseNotifyPropertyChanged("ScheduleID");
				}
			}
		}

		/// <summary>
		/// String != compares contents ordinally, not references. Assigning an equal string built
		/// elsewhere raises nothing, but null and the empty string count as different, so replacing
		/// null with an empty string fires both events.
		/// </summary>
		private string mOperatore;
		[DataMember]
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

		private string mEtichetta;
		[DataMember]
		public string Etichetta
		{
			get
			{
				return mEtichetta;
			}
			set
			{
				if (mEtichetta != value)
				{
					this.RaiseNotifyPropertyChanging("Etichetta");
					mEtichetta = value;
					this.RaiseNotifyPropertyChanged("Etichetta");
				}
			}
		}

		private int mIdStatoAttivita;
		[DataMember,
		DataParameter(Group = "Refresh")]
		public int IdStatoAttivita
		{
			get
			{
				return mIdStatoAttivita;
			}
			set
			{
				if (mIdStatoAttivita != value)
				{
					this.RaiseNotifyPropertyChanging("IdStatoAttivita");
					mIdStatoAttivita = value;
					this.RaiseNotifyPropertyChanged("IdStatoAttivita");
				}
			}
		}

		/// <summary>
		/// The property shares its name with its enum type. In this field declaration the name
		/// resolves to the type, and elsewhere in the class member access resolves it as the
		/// property.
		/// </summary>
		private TipoStatoAttivita mTipoStatoAttivita;
		[DataMember,
		DataParameter(Group = "Refresh")]
		public TipoStatoAttivita TipoStatoAttivita
		{
			get
			{
				return mTipoStatoAttivita;
			}
			set
			{
				if (mTipoStatoAttivita != value)
				{
					this.RaiseNotifyPropertyChanging("TipoStatoAttivita");
					mTipoStatoAttivita = value;
					this.RaiseNotifyPropertyChanged("TipoStatoAttivita");
				}
			}
		}

		private int mIdOpportunita;
		[DataMember,
		DataParameter(Group = "Refresh")]
		public int IdOpportunita
		{
			get
			{
				return mIdOpportunita;
			}
			set
			{
				if (mIdOpportunita != value)
				{
					this.RaiseNotifyPropertyChanging("IdOpportunita");
					mIdOpportunita = value;
					this.RaiseNotifyPropertyChanged("IdOpportunita");
				}
			}
		}

		private string mNoteAttivita;
		[DataMember]
		public string NoteAttivita
		{
			get
			{
				return mNoteAttivita;
			}
			set
			{
				if (mNoteAttivita != value)
				{
					this.RaiseNotifyPropertyChanging("NoteAttivita");
					mNoteAttivita = value;
					this.RaiseNotifyPropertyChanged("NoteAttivita");
				}
			}
		}

		private string mCodiceUnivoco;
		[DataMember]
		public string CodiceUnivoco
		{
			get
			{
				return mCodiceUnivoco;
			}
			set
			{
				if (mCodiceUnivoco != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceUnivoco");
					mCodiceUnivoco = value;
					this.RaiseNotifyPropertyChanged("CodiceUnivoco");
				}
			}
		}

		private ChartType mTipoGrafico;
		[DataMember]
		public ChartType TipoGrafico
		{
			get
			{
				return mTipoGrafico;
			}
			set
			{
				if (mTipoGrafico != value)
				{
					this.RaiseNotifyPropertyChanging("TipoGrafico");
					mTipoGrafico = value;
					this.RaiseNotifyPropertyChanged("TipoGrafico");
				}
			}
		}

		private EstroAF.TempTable mDettaglioAttivita;
		[DataMember]
		public EstroAF.TempTable DettaglioAttivita
		{
			get
			{
				return mDettaglioAttivita;
			}
			set
			{
				if (mDettaglioAttivita != value)
				{
					this.RaiseNotifyPropertyChanging("DettaglioAttivita");
					mDettaglioAttivita = value;
					this.RaiseNotifyPropertyChanged("DettaglioAttivita");
				}
			}
		}


		/// <summary>
		/// List equality here is by reference. Adding or removing items in the current list raises
		/// no events; only assigning a different list instance does. GraficoAttivitaEtichetta
		/// behaves the same.
		/// </summary>
		private List<DatiGraficoCRM> mGraficoAttivita;
		/// <summary>
		/// The getter returns the stored list itself, so callers can edit it in place. Those edits
		/// are serialized but bypass notification.
		/// </summary>
		[DataMember]
		public List<DatiGraficoCRM> GraficoAttivita
		{
			get
			{
				return mGraficoAttivita;
			}
			set
			{
				// Assigning null over null raises nothing, while assigning a new empty list in
				// place of null raises both events.
				if (mGraficoAttivita != value)
				{
					this.RaiseNotifyPropertyChanging("GraficoAttivita");
					mGraficoAttivita = value;
					this.RaiseNotifyPropertyChanged("GraficoAttivita");
				}
			}
		}

		private List<DatiGraficoCRM> mGraficoAttivitaEtichetta;
		[DataMember]
		public List<DatiGraficoCRM> GraficoAttivitaEtichetta
		{
			get
			{
				return mGraficoAttivitaEtichetta;
			}
			set
			{
				if (mGraficoAttivitaEtichetta != value)
				{
					this.RaiseNotifyPropertyChanging("GraficoAttivitaEtichetta");
					mGraficoAttivitaEtichetta = value;
					this.RaiseNotifyPropertyChanged("GraficoAttivitaEtichetta");
				}
			}
		}

		/// <summary>
		/// Auto-property: unlike the other members, changing it goes through neither
		/// RaiseNotifyPropertyChanging nor RaiseNotifyPropertyChanged.
		/// </summary>
		[DataMember]
		public bool AttivitaPerAltri { get; set; }

		/// <summary>
		/// DataContractSerializer creates instances without running this constructor, so anything
		/// added here will not apply to deserialized objects.
		/// </summary>
		public CruscottoCRMAttivitaEntity() : base()
		{
		}

		/// <summary>
		/// Adds no checks of its own. Validity is decided by the base class alone, and this
		/// override passes messageList on untouched.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// Dropping this call would leave the override adding nothing to messageList and would
			// skip the base checks.
			base.OnIsValid(messageList);
		}
	}
}
