/*
 * Report-selection entity built on CategorieArticoliRptEntity. Properties tagged with
 * DataParameter in group RecordSelections bind to fields of table TESTA through a comparison
 * operator. The state values, row-type flags and article range are plain members with no such
 * binding. OnIsValid first normalizes the input: it fills a missing date bound and moves a lone
 * end article to the start. Only then does it check that a row type is chosen and that the date
 * range is ordered, so those checks see the adjusted values. As elsewhere, setters notify only on
 * a real change.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Entity;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SituazioneStatoOfferteOperativiEntity : CategorieArticoliRptEntity
	{
		/// <summary>
		/// Four public fields, not properties. They are serialized, but writing them raises no
		/// change notification.
		/// </summary>
		[DataMember]
		public string TabellaTeste;
		[DataMember]
		public string TabellaRighe;
		[DataMember]
		public string TabellaCoda;
		[DataMember]
		public string TabellaAnagrafiche;
		/// <summary>
		/// Backing fields for the notifying properties below.
		/// </summary>
		private int mIdAnagrafica;
		private DateTime mDaDataDocumento;
		private DateTime mADataDocumento;
		private int mStatoDocumento;
		private int mStatoRighe;
		private string mDaArticolo;
		private string mAArticolo;
		private bool mTipoRigaArticolo;
		private bool mTipoRigaServizio;
		private bool mTipoRigaOmaggio;
		private bool mTipoRigaLavorazione;
		private string mClasseOfferta;
		private int mStatoOfferta;
		private bool mLeads;
		
		public SituazioneStatoOfferteOperativiEntity()
		{
		}
		/// <summary>
		/// Validation mutates the entity before checking it. Calling it can change DaDataDocumento,
		/// ADataDocumento, DaArticolo and AArticolo, and the base rules run before any of that.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
			// With only the end date set, the start becomes the first day of the month of the
			// user's application date, not of the given end date. Example: with application date
			// 15 March and end 10 February, the start becomes 1 March, which then fails the range
			// check below.
			if (DBHelper.IsNullDate(this.DaDataDocumento) && !DBHelper.IsNullDate(this.ADataDocumento))
			{
				this.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
			}
			else if (!DBHelper.IsNullDate(this.DaDataDocumento) && DBHelper.IsNullDate(this.ADataDocumento))
			{
				// With only the start date set, the end becomes the last day of the application
				// date's month. A start later than that month still yields the range error.
				this.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
			}
			// A lone end article moves to the start and the end is cleared. For example, an empty
			// start with end X100 becomes start X100 with an empty end. Blank here means null,
			// empty or whitespace.
			if (string.IsNullOrWhiteSpace(this.DaArticolo) && !string.IsNullOrWhiteSpace(this.AArticolo))
			{
				this.DaArticolo = this.AArticolo;
				this.AArticolo = string.Empty;
			}
			// At least one of the four row-type flags must be set. Leads does not count toward
			// this.
			if (!this.TipoRigaArticolo && !this.TipoRigaOmaggio && !this.TipoRigaServizio && !this.TipoRigaLavorazione)
			{
				messageList.Add(new MessageItem(@"Scegliere almeno un Tipo Articolo.", -1, MessageType.Error));
			}
			// Runs after the fill-in above. Equal dates pass, because only a start strictly after
			// the end is rejected.
			if (this.DaDataDocumento > this.ADataDocumento)
			{
				messageList.Add(new MessageItem("L'intervallo della Data Documento non è valido.", -1, MessageType.Error));
			}
		}
		/// <summary>
		/// Overrides the base IdAnagrafica to attach an Equal filter on TESTA.IdAnagrafica, flagged
		/// IgnoreIfDefault.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", TableName = "TESTA", FieldName = "IdAnagrafica", Operator = Pellarex.EstroAF.Operator.Equal, IgnoreIfDefault = true)]
		public override int IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}
			set
			{
				if (this.mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		/// <summary>
		/// Both date bounds target the same field, TESTA.DataDocumento: GreatEqual here and
		/// LessEqual on ADataDocumento, giving an inclusive range. The DynamicDate defaults are
		/// Yesterday for the start and Tomorrow for the end.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", Name = "DaDataDocumento", TableName = "TESTA", FieldName = "DataDocumento", Operator = Pellarex.EstroAF.Operator.GreatEqual, IgnoreIfDefault = true)]
		[DynamicDate(DefaultValue = DynamicDateValues.Yesterday)]
		public DateTime DaDataDocumento
		{
			get
			{
				return this.mDaDataDocumento;
			}
			set
			{
				if (this.mDaDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DaDataDocumento");
					this.mDaDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DaDataDocumento");
				}
			}
		}
		[DataMember]
		[DataParameter(Group = "RecordSelections", Name = "ADataDocumento", TableName = "TESTA", FieldName = "DataDocumento", Operator = Pellarex.EstroAF.Operator.LessEqual, IgnoreIfDefault = true)]
		[DynamicDate(DefaultValue = DynamicDateValues.Tomorrow)]
		public DateTime ADataDocumento
		{
			get
			{
				return this.mADataDocumento;
			}
			set
			{
				if (this.mADataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("ADataDocumento");
					this.mADataDocumento = value;
					this.RaiseNotifyPropertyChanged("ADataDocumento");
				}
			}
		}
		/// <summary>
		/// StatoDocumento, StatoRighe, StatoOfferta and Leads carry no DataParameter, so they are
		/// not among the RecordSelections filters declared here.
		/// </summary>
		[DataMember]
		public int StatoDocumento
		{
			get
			{
				return this.mStatoDocumento;
			}
			set
			{
				if (this.mStatoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("StatoDocumento");
					this.mStatoDocumento = value;
					this.RaiseNotifyPropertyChanged("StatoDocumento");
				}
			}
		}
		[DataMember]
		public int StatoRighe
		{
			get
			{
				return this.mStatoRighe;
			}
			set
			{
				if (this.mStatoRighe != value)
				{
					this.RaiseNotifyPropertyChanging("StatoRighe");
					this.mStatoRighe = value;
					this.RaiseNotifyPropertyChanged("StatoRighe");
				}
			}
		}
		/// <summary>
		/// The article range has no DataParameter either, and OnIsValid may move its values between
		/// the two ends.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string DaArticolo
		{
			get
			{
				return this.mDaArticolo;
			}
			set
			{
				if (this.mDaArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("DaArticolo");
					this.mDaArticolo = value;
					this.RaiseNotifyPropertyChanged("DaArticolo");
				}
			}
		}
		[DataMember]
		[StringLen(50)]
		public string AArticolo
		{
			get
			{
				return this.mAArticolo;
			}
			set
			{
				if (this.mAArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("AArticolo");
					this.mAArticolo = value;
					this.RaiseNotifyPropertyChanged("AArticolo");
				}
			}
		}
		[DataMember]
		public bool TipoRigaArticolo
		{
			get
			{
				return this.mTipoRigaArticolo;
			}
			set
			{
				if (this.mTipoRigaArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRigaArticolo");
					this.mTipoRigaArticolo = value;
					this.RaiseNotifyPropertyChanged("TipoRigaArticolo");
				}
			}
		}
		[DataMember]
		public bool TipoRigaServizio
		{
			get
			{
				return this.mTipoRigaServizio;
			}
			set
			{
				if (this.mTipoRigaServizio != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRigaServizio");
					this.mTipoRigaServizio = value;
					this.RaiseNotifyPropertyChanged("TipoRigaServizio");
				}
			}
		}
		[DataMember]
		public bool TipoRigaOmaggio
		{
			get
			{
				return this.mTipoRigaOmaggio;
			}
			set
			{
				if (this.mTipoRigaOmaggio != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRigaOmaggio");
					this.mTipoRigaOmaggio = value;
					this.RaiseNotifyPropertyChanged("TipoRigaOmaggio");
				}
			}
		}
		[DataMember]
		public bool TipoRigaLavorazione
		{
			get
			{
				return this.mTipoRigaLavorazione;
			}
			set
			{
				if (this.mTipoRigaLavorazione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRigaLavorazione");
					this.mTipoRigaLavorazione = value;
					this.RaiseNotifyPropertyChanged("TipoRigaLavorazione");
				}
			}
		}
		/// <summary>
		/// Filters TESTA.CodClasseOfferta by equality, flagged IgnoreIfDefault like the other
		/// selections.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[DataParameter(Group = "RecordSelections", Name = "CodClasseOfferta", TableName = "TESTA", FieldName = "CodClasseOfferta", Operator = Pellarex.EstroAF.Operator.Equal, IgnoreIfDefault = true)]
		public string ClasseOfferta
		{
			get
			{
				return this.mClasseOfferta;
			}
			set
			{
				if (this.mClasseOfferta != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseOfferta");
					this.mClasseOfferta = value;
					this.RaiseNotifyPropertyChanged("ClasseOfferta");
				}
			}
		}
		[DataMember]
		public int StatoOfferta
		{
			get
			{
				return this.mStatoOfferta;
			}
			set
			{
				if (this.mStatoOfferta != value)
				{
					this.RaiseNotifyPropertyChanging("StatoOfferta");
					this.mStatoOfferta = value;
					this.RaiseNotifyPropertyChanged("StatoOfferta");
				}
			}
		}
		[DataMember]
		public bool Leads
		{
			get
			{
				return this.mLeads;
			}
			set
			{
				if (this.mLeads != value)
				{
					this.RaiseNotifyPropertyChanging("Leads");
					this.mLeads = value;
					this.RaiseNotifyPropertyChanged("Leads");
				}
			}
		}
	}
}
