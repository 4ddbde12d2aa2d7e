/*
 * Abstract data-contract parameter set shared by balance-report entities, built on
 * InvioMailBaseReportEntity. Nearly every option is a private field behind a property whose setter
 * does nothing on an equal value; otherwise it raises the changing notification, stores the value
 * and raises the changed notification, so listeners see both states. DataInizioEsercizio and
 * ContiSelezionati are plain auto-properties that notify no one. OnIsValid adds two cross-field
 * checks after the base validation, and each concrete subclass fixes the report kind through
 * TipoBilancio.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// The data-contract namespace comes from EntityHelper.NAMESPACE, so serialized instances only
	/// match peers that use the same namespace.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public abstract class BilancioVerificaCommonEntity: InvioMailBaseReportEntity
	{
		private TipoPrimaNota mTipoPrimeNote;
		[DataMember]
		public TipoPrimaNota TipoPrimeNote 
		{
			get
			{
				return mTipoPrimeNote;
			}
			set
			{
				// Assigning the value already held returns without raising either notification;
				// the same guard is repeated in each notifying setter below.
				if(mTipoPrimeNote != value)
				{
					// Changing is raised before the field is written, so a handler reading
					// TipoPrimeNote at that moment still sees the old value; Changed follows the
					// write.
					RaiseNotifyPropertyChanging("TipoPrimeNote");
					mTipoPrimeNote = value;
					RaiseNotifyPropertyChanged("TipoPrimeNote");
				}
			}
		}

		private TipoBilancioConto mTipoConti;
		[DataMember]
		public TipoBilancioConto TipoConti 
		{
			get
			{
				return mTipoConti;
			}
			set
			{
				if(mTipoConti != value)
				{
					RaiseNotifyPropertyChanging("TipoConti");
					mTipoConti = value;
					RaiseNotifyPropertyChanged("TipoConti");
				}
			}
		}

		private TipoOrdinamento mOrdinamento;
		[DataMember]
		public TipoOrdinamento Ordinamento 
		{
			get
			{
				return mOrdinamento;
			}
			set
			{
				if(mOrdinamento != value)
				{
					RaiseNotifyPropertyChanging("Ordinamento");
					mOrdinamento = value;
					RaiseNotifyPropertyChanged("Ordinamento");
				}
			}
		}
		
		/// <summary>
		/// DataDal and DataAl carry DynamicDate attributes with first- and last-day-of-year
		/// defaults; the setter itself applies no default and accepts any date, and nothing here
		/// requires DataDal to be earlier than DataAl.
		/// </summary>
		private DateTime mDataDal;
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
		public DateTime DataDal
		{
			get {
				return mDataDal;
			}
			set { 
				if(mDataDal != value)
				{
					RaiseNotifyPropertyChanging("DataDal");
					mDataDal = value;
					RaiseNotifyPropertyChanged("DataDal");
				}
			}
		}

		private DateTime mDataAl;
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
		public DateTime DataAl
		{
			get {
				return mDataAl;
			}
			set { 
				if(mDataAl != value)
				{
					RaiseNotifyPropertyChanging("DataAl");
					mDataAl = value;
					RaiseNotifyPropertyChanged("DataAl");
				}
			}
		}

		/// <summary>
		/// ContoDal and ContoAl are strings compared by value in the setter, so null, empty or any
		/// text is accepted with no format check in this class.
		/// </summary>
		private string mContoDal;
		[DataMember]
		public string ContoDal 
		{
			get
			{
				return mContoDal;
			}
			set
			{
				if(mContoDal != value)
				{
					RaiseNotifyPropertyChanging("ContoDal");
					mContoDal = value;
					RaiseNotifyPropertyChanged("ContoDal");
				}
			}
		}
		
		private string mContoAl;
		[DataMember]
		public string ContoAl 
		{
			get
			{
				return mContoAl;
			}
			set
			{
				if(mContoAl != value)
				{
					RaiseNotifyPropertyChanging("ContoAl");
					mContoAl = value;
					RaiseNotifyPropertyChanged("ContoAl");
				}
			}
		}

		private bool mContiConSaldoZero;
		[DataMember]
		public bool ContiConSaldoZero 
		{
			get
			{
				return mContiConSaldoZero;
			}
			set
			{
				if(mContiConSaldoZero != value)
				{
					RaiseNotifyPropertyChanging("ContiConSaldoZero");
					mContiConSaldoZero = value;
					RaiseNotifyPropertyChanged("ContiConSaldoZero");
				}
			}
		}
		
		/// <summary>
		/// NonFormattato, DataOraUtente and DettaglioClientiFornitori carry DataParameter entries
		/// in the Formulas group with explicit names, two of which differ from the property names,
		/// so renaming a property leaves its parameter name unchanged.
		/// </summary>
		private bool mNonFormattato;
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "NonFormattato")]
		public bool NonFormattato 
		{
			get
			{
				return mNonFormattato;
			}
			set
			{
				if(mNonFormattato != value)
				{
					RaiseNotifyPropertyChanging("NonFormattato");
					mNonFormattato = value;
					RaiseNotifyPropertyChanged("NonFormattato");
				}
			}
		}
		
		private bool mDataOraUtente;
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "StDataOraUtente")]
		public bool DataOraUtente 
		{
			get
			{
				return mDataOraUtente;
			}
			set
			{
				if(mDataOraUtente != value)
				{
					RaiseNotifyPropertyChanging("DataOraUtente");
					mDataOraUtente = value;
					RaiseNotifyPropertyChanged("DataOraUtente");
				}
			}
		}
		
		private bool mDettaglioClientiFornitori;
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "DettaglioCliFor")]
		public bool DettaglioClientiFornitori 
		{
			get
			{
				return mDettaglioClientiFornitori;
			}
			set
			{
				if(mDettaglioClientiFornitori != value)
				{
					RaiseNotifyPropertyChanging("DettaglioClientiFornitori");
					mDettaglioClientiFornitori = value;
					RaiseNotifyPropertyChanged("DettaglioClientiFornitori");
				}
			}
		}

		private short mTipiMovimenti;
		[DataMember]
		public short TipiMovimenti 
		{
			get
			{
				return mTipiMovimenti;
			}
			set
			{
				if(mTipiMovimenti != value)
				{
					RaiseNotifyPropertyChanging("TipiMovimenti");
					mTipiMovimenti = value;
					RaiseNotifyPropertyChanged("TipiMovimenti");
				}
			}
		}

		/// <summary>
		/// LivelloDettaglio gates the NumeroLivello check in OnIsValid: only the value 2 turns an
		/// out-of-range NumeroLivello into an error.
		/// </summary>
		private short mLivelloDettaglio;
		[DataMember]
		public short LivelloDettaglio 
		{
			get
			{
				return mLivelloDettaglio;
			}
			set
			{
				if(mLivelloDettaglio != value)
				{
					RaiseNotifyPropertyChanging("LivelloDettaglio");
					mLivelloDettaglio = value;
					RaiseNotifyPropertyChanged("LivelloDettaglio");
				}
			}
		}

		private bool mSoloSaldiConti;
		[DataMember]
		public bool SoloSaldiConti 
		{
			get
			{
				return mSoloSaldiConti;
			}
			set
			{
				if(mSoloSaldiConti != value)
				{
					RaiseNotifyPropertyChanging("SoloSaldiConti");
					mSoloSaldiConti = value;
					RaiseNotifyPropertyChanged("SoloSaldiConti");
				}
			}
		}

		private bool mComparato;
		[DataMember]
		public bool Comparato
		{
			get
			{
				return mComparato;
			}
			set
			{
				if(mComparato != value)
				{
					RaiseNotifyPropertyChanging("Comparato");
					mComparato = value;
					RaiseNotifyPropertyChanged("Comparato");
				}
			}
		}
		
		/// <summary>
		/// The two PE competence dates use DynamicDate with DefaultValue None, unlike DataDal and
		/// DataAl; until assigned, their fields hold default(DateTime).
		/// </summary>
		private DateTime mDataCompetenzaPEDal;
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataCompetenzaPEDal 
		{
			get
			{
				return mDataCompetenzaPEDal;
			}
			set
			{
				if(mDataCompetenzaPEDal != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaPEDal");
					mDataCompetenzaPEDal = value;
					RaiseNotifyPropertyChanged("DataCompetenzaPEDal");
				}
			}
		}
		private DateTime mDataCompetenzaPEAl;
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataCompetenzaPEAl 
		{
			get
			{
				return mDataCompetenzaPEAl;
			}
			set
			{
				if(mDataCompetenzaPEAl != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaPEAl");
					mDataCompetenzaPEAl = value;
					RaiseNotifyPropertyChanged("DataCompetenzaPEAl");
				}
			}
		}
		
		private bool mAbilitaConservazioneSostitutiva;
		[DataMember]
		public bool AbilitaConservazioneSostitutiva 
		{
			get
			{
				return mAbilitaConservazioneSostitutiva;
			}
			set
			{
				if(mAbilitaConservazioneSostitutiva != value)
				{
					RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
					mAbilitaConservazioneSostitutiva = value;
					RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
				}
			}
		}
	
		private bool mInfrannuale;
		[DataMember]
		public bool Infrannuale 
		{
			get
			{
				return mInfrannuale;
			}
			set
			{
				if(mInfrannuale != value)
				{
					RaiseNotifyPropertyChanging("Infrannuale");
					mInfrannuale = value;
					RaiseNotifyPropertyChanged("Infrannuale");
				}
			}
		}

		/// <summary>
		/// Auto-property: setting DataInizioEsercizio raises no change notification, unlike the
		/// options above.
		/// </summary>
		[DataMember]
		public DateTime DataInizioEsercizio { get; set; }

		/// <summary>
		/// ContiSelezionati is never created in this class, so it stays null until a caller assigns
		/// a list; adding items to the list raises no notification.
		/// </summary>
		[DataMember]
		public List<string> ContiSelezionati { get; set; }


		/// <summary>
		/// RigheConti is marked NoTemplate, and its setter raises only the changed notification,
		/// with no changing notification before the assignment.
		/// </summary>
		private ObservableList<RigaPianoConti> mRigheConti;
		[DataMember]
		[NoTemplate]
		public ObservableList<RigaPianoConti> RigheConti 
		{
			get
			{
				return mRigheConti;
			}
			set
			{
				if(mRigheConti != value)
				{
					mRigheConti = value;
					RaiseNotifyPropertyChanged("RigheConti");
				}
			}
		}
		
		/// <summary>
		/// MaskConto and MaxLivello carry DataParameter in the Formulas group with no explicit
		/// name.
		/// </summary>
		private string mMaskConto;
		[DataMember]
		[DataParameter(Group = "Formulas")]
		public string MaskConto 
		{
			get
			{
				return mMaskConto;
			}
			set
			{
				if(mMaskConto != value)
				{
					RaiseNotifyPropertyChanging("MaskConto");
					mMaskConto = value;
					RaiseNotifyPropertyChanged("MaskConto");
				}
			}
		}
		private TextItem mDescrizioneLivelli;
		[DataMember]
		public TextItem DescrizioneLivelli 
		{
			get
			{
				return mDescrizioneLivelli;
			}
			set
			{
				if(mDescrizioneLivelli != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneLivelli");
					mDescrizioneLivelli = value;
					RaiseNotifyPropertyChanged("DescrizioneLivelli");
				}
			}
		}

		/// <summary>
		/// NumeroLivello is validated against the range from 2 to NumeroLivelliPianoConti
		/// inclusive, but only when LivelloDettaglio is 2.
		/// </summary>
		private short mNumeroLivello;
		[DataMember]
		public short NumeroLivello
		{
			get
			{
				return mNumeroLivello;
			}
			set
			{
				if(mNumeroLivello != value)
				{
					RaiseNotifyPropertyChanging("NumeroLivello");
					mNumeroLivello = value;
					RaiseNotifyPropertyChanged("NumeroLivello");
				}
			}
		}
		private short mNumeroLivelliPianoConti;
		[DataMember]
		public short NumeroLivelliPianoConti 
		{
			get
			{
				return mNumeroLivelliPianoConti;
			}
			set
			{
				if(mNumeroLivelliPianoConti != value)
				{
					RaiseNotifyPropertyChanging("NumeroLivelliPianoConti");
					mNumeroLivelliPianoConti = value;
					RaiseNotifyPropertyChanged("NumeroLivelliPianoConti");
				}
			}
		}
		
		private short mMaxLivello;
		[DataMember]
		[DataParameter(Group = "Formulas")]
		public short MaxLivello 
		{
			get
			{
				return mMaxLivello;
			}
			set
			{
				if(mMaxLivello != value)
				{
					RaiseNotifyPropertyChanging("MaxLivello");
					mMaxLivello = value;
					RaiseNotifyPropertyChanged("MaxLivello");
				}
			}
		}

		private bool mEscludiChiusure;
		[DataMember]
		public bool EscludiChiusure 
		{
			get
			{
				return mEscludiChiusure;
			}
			set
			{
				if(mEscludiChiusure != value)
				{
					RaiseNotifyPropertyChanging("EscludiChiusure");
					mEscludiChiusure = value;
					RaiseNotifyPropertyChanged("EscludiChiusure");
				}
			}
		}

		/// <summary>
		/// Each concrete subclass returns a fixed value here; this class offers no setter for it.
		/// </summary>
		public abstract TipoBilancio TipoBilancio { get; }

		protected override void OnIsValid(MessageList messageList)
		{
			// Base validation runs first, so its messages come before the ones added here.
			base.OnIsValid(messageList);
			// An error is added when NumeroLivello is below 2 or above NumeroLivelliPianoConti and
			// LivelloDettaglio is 2. For example, with 4 plan levels, NumeroLivello 1 or 5 fails
			// and 3 passes; with LivelloDettaglio 1 none of them fails. If NumeroLivelliPianoConti
			// is under 2, the range is empty and every value fails.
			if (NumeroLivello < 2 || NumeroLivello > NumeroLivelliPianoConti)
				if (LivelloDettaglio == 2)
					messageList.Add(new MessageItem("il numero del livello del gruppo deve essere compreso nel range indicato", -1, "NumeroLivello", MessageType.Error));
			// With Infrannuale set, DataAl must equal what DateUtility.UltimoGiornoMese returns
			// for it, or an error tied to DataAl is added; when Infrannuale is false, DataAl is
			// not checked.
			if (Infrannuale == true && DataAl != DateUtility.UltimoGiornoMese(DataAl))
				messageList.Add(new MessageItem(
					"In caso di elaborazione infrannuale il periodo di competenza finale deve corrispondere all'ultimo giorno del mese",
					-1,
					MessageType.Error,
					new[] { "DataAl" }
				));
		}

		/// <summary>
		/// Sets nothing, so every field starts at its type default, and reference options such as
		/// ContoDal, RigheConti and ContiSelezionati start null.
		/// </summary>
		public BilancioVerificaCommonEntity() { }
	}
}
