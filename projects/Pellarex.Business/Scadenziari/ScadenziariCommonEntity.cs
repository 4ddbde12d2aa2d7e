/*
 * Holds the date ranges and the counterpart, payment and currency filters shared by the shown
 * schedule and statement entities, and each subclass names its report kind through the abstract
 * TipoStampaScadenziari. Every settable property stores into its own private field. Only when the
 * new value differs does it raise a changing notification before the assignment and a changed one
 * after it, so an unchanged assignment is silent. Several properties carry DataParameter
 * attributes with a group and name, while others carry none. OnIsValid adds the one range check
 * shared by the subclasses, which call it before their own checks.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Entità comune per gli scadenziari
	/// </summary>
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public abstract class ScadenziariCommonEntity : InvioMailBaseReportEntity
	{
		public ScadenziariCommonEntity()
		{
		}

		/// <summary>
		/// The shown subclasses return a fixed value here, such as ScadenziarioAttivo or
		/// EstrattoContoClienti, so the report kind cannot be changed at run time through this
		/// entity.
		/// </summary>
		public abstract TipoStampaScadenziari TipoStampaScadenziari { get; }

		/// <summary>
		/// Start of the open-rate range, with a DynamicDate default of AppDate. It may stay a null
		/// date, in which case OnIsValid skips the range check.
		/// </summary>
		private DateTime mRateAperteDal;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "DataDal")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime RateAperteDal
		{
			get { return mRateAperteDal; }
			set
			{
				if (mRateAperteDal != value)
				{
					RaiseNotifyPropertyChanging(nameof(RateAperteDal));
					mRateAperteDal = value;
					RaiseNotifyPropertyChanged(nameof(RateAperteDal));
				}
			}
		}

		/// <summary>
		/// End of the open-rate range, with a DynamicDate default of TodayAddYear1. The shown
		/// subclasses require it in their OnIsValid.
		/// </summary>
		private DateTime mRateAperteFinoAl;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "DataAl")]
		[DynamicDate(DefaultValue = DynamicDateValues.TodayAddYear1)]
		public DateTime RateAperteFinoAl
		{
			get { return mRateAperteFinoAl; }
			set
			{
				if (mRateAperteFinoAl != value)
				{
					RaiseNotifyPropertyChanging(nameof(RateAperteFinoAl));
					mRateAperteFinoAl = value;
					RaiseNotifyPropertyChanged(nameof(RateAperteFinoAl));
				}
			}
		}

		/// <summary>
		/// Overrides the base member with its own backing field, so reads and writes here go to
		/// mIdAnagrafica in this class.
		/// </summary>
		private Int32 mIdAnagrafica;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
		public override Int32 IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
				}
			}
		}

		private String mCategoriasoggetto;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "Categoriasoggetto")]
		public String Categoriasoggetto
		{
			get { return mCategoriasoggetto; }
			set
			{
				if (mCategoriasoggetto != value)
				{
					RaiseNotifyPropertyChanging(nameof(Categoriasoggetto));
					mCategoriasoggetto = value;
					RaiseNotifyPropertyChanged(nameof(Categoriasoggetto));
				}
			}
		}

		private TipoPrimaNota mTipoPrimeNote;
		[DataMember]
		public TipoPrimaNota TipoPrimeNote
		{
			get { return mTipoPrimeNote; }
			set
			{
				if (mTipoPrimeNote != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoPrimeNote));
					mTipoPrimeNote = value;
					RaiseNotifyPropertyChanged(nameof(TipoPrimeNote));
				}
			}
		}

		private bool mNoSaldoProgressivo;
		[DataMember]
		public bool NoSaldoProgressivo
		{
			get { return mNoSaldoProgressivo; }
			set
			{
				if (mNoSaldoProgressivo != value)
				{
					RaiseNotifyPropertyChanging(nameof(NoSaldoProgressivo));
					mNoSaldoProgressivo = value;
					RaiseNotifyPropertyChanged(nameof(NoSaldoProgressivo));
				}
			}
		}

		private TipoStampaSinteticaDettagliata mTipoStampa;
		[DataMember]
		public TipoStampaSinteticaDettagliata TipoStampa
		{
			get { return mTipoStampa; }
			set
			{
				if (mTipoStampa != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoStampa));
					mTipoStampa = value;
					RaiseNotifyPropertyChanged(nameof(TipoStampa));
				}
			}
		}

		private DateTime mDocumentiFinoAl;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "DataDocFinoAl")]
		public DateTime DocumentiFinoAl
		{
			get { return mDocumentiFinoAl; }
			set
			{
				if (mDocumentiFinoAl != value)
				{
					RaiseNotifyPropertyChanging(nameof(DocumentiFinoAl));
					mDocumentiFinoAl = value;
					RaiseNotifyPropertyChanged(nameof(DocumentiFinoAl));
				}
			}
		}

		/// <summary>
		/// Closing cutoff date. The shown subclasses add a message keyed on this name when it is a
		/// null date.
		/// </summary>
		private DateTime mRateChiuseAl;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "DataChiusuraAl")]
		public DateTime RateChiuseAl
		{
			get { return mRateChiuseAl; }
			set
			{
				if (mRateChiuseAl != value)
				{
					RaiseNotifyPropertyChanging(nameof(RateChiuseAl));
					mRateChiuseAl = value;
					RaiseNotifyPropertyChanged(nameof(RateChiuseAl));
				}
			}
		}

		/// <summary>
		/// The setter fires only when a different list instance is assigned. Items added to or
		/// removed from the current list go through the list itself, not through this setter.
		/// </summary>
		private ObservableList<RigaTipologiaPagamento> mTipologiePagamentoElenco;
		[DataMember]
		public ObservableList<RigaTipologiaPagamento> TipologiePagamentoElenco
		{
			get { return mTipologiePagamentoElenco; }
			set
			{
				if (mTipologiePagamentoElenco != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipologiePagamentoElenco));
					mTipologiePagamentoElenco = value;
					RaiseNotifyPropertyChanged(nameof(TipologiePagamentoElenco));
				}
			}
		}

		private DateTime mDataValutazioneImporti;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "DataValutazioneImporti")]
		public DateTime DataValutazioneImporti
		{
			get { return mDataValutazioneImporti; }
			set
			{
				if (mDataValutazioneImporti != value)
				{
					RaiseNotifyPropertyChanging(nameof(DataValutazioneImporti));
					mDataValutazioneImporti = value;
					RaiseNotifyPropertyChanged(nameof(DataValutazioneImporti));
				}
			}
		}

		/// <summary>
		/// Carries StringLen(26), but the setter itself neither trims nor rejects longer text, so
		/// any length rule rests on whatever reads that attribute.
		/// </summary>
		private String mPartita;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "Partita")]
		[StringLen(26)]
		public String Partita
		{
			get { return mPartita; }
			set
			{
				if (mPartita != value)
				{
					RaiseNotifyPropertyChanging(nameof(Partita));
					mPartita = value;
					RaiseNotifyPropertyChanged(nameof(Partita));
				}
			}
		}

		private ConsideraEffetti mConsideraEffetti;
		/// <summary>
		/// Effetti da considerare, vedi <see cref="ConsideraEffetti"/> per i valori
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "ConsideraEffetti")]
		public ConsideraEffetti ConsideraEffetti
		{
			get { return mConsideraEffetti; }
			set
			{
				if (mConsideraEffetti != value)
				{
					RaiseNotifyPropertyChanging(nameof(ConsideraEffetti));
					mConsideraEffetti = value;
					RaiseNotifyPropertyChanged(nameof(ConsideraEffetti));
				}
			}
		}
		/// <summary>
		/// Counterpart type as an integer. The shown constructors set 1 with a Clienti note and 2
		/// with a Fornitori note, and it is passed under the TipoAnagrafica name.
		/// </summary>
		private Int32 mTipoClienteFornitore;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "TipoAnagrafica")]
		public Int32 TipoClienteFornitore
		{
			get { return mTipoClienteFornitore; }
			set
			{
				if (mTipoClienteFornitore != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoClienteFornitore));
					mTipoClienteFornitore = value;
					RaiseNotifyPropertyChanged(nameof(TipoClienteFornitore));
				}
			}
		}

		private String mDivisa;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "CodDivisa")]
		public String Divisa
		{
			get { return mDivisa; }
			set
			{
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging(nameof(Divisa));
					mDivisa = value;
					RaiseNotifyPropertyChanged(nameof(Divisa));
				}
			}
		}

		private String mRagioneSociale;
		[DataMember]
		public String RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging(nameof(RagioneSociale));
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged(nameof(RagioneSociale));
				}
			}
		}

		/// <summary>
		/// Runs the base checks first, then flags a start date later than the end date; equal dates
		/// pass because the test is strict. For example, RateAperteDal 10 March and
		/// RateAperteFinoAl 1 March add one message keyed on RateAperteDal, while a null
		/// RateAperteDal adds none.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			// Controlli delle date Dal Al non obbligatorie
			if (!Pellarex.EstroAF.DBHelper.IsNullDate(RateAperteDal) && RateAperteDal > RateAperteFinoAl)
			{
				messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione.", -1, nameof(RateAperteDal)));
			}
		}
	}
}
