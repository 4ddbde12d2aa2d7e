/*
 * Defines an inspection level with a code, a description, a severity type, a sampling type with
 * both a percentage and a sample count, a unit of measure with a quantity, and rejection and
 * acceptance defect percentages. Properties share one setter pattern that raises changing and
 * changed notifications only when the value differs. OnIsValid cross-checks the fields that depend
 * on the sampling type and the ordering of the two defect percentages, appending one MessageItem
 * per failed rule to the supplied list instead of throwing. The rules run independently, so a
 * single call can add several messages.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class LivelloIspezioneEntity : AbstractCardEntity
	{
		private String mCodLivello;
		private String mDescrizione;
		private TipoLivelloIspezione mTipoLivelloIspezione;
		private TipoCampionamento mTipoCampionamento;
		/// <summary>
		/// PercCampionamento and NumeroCampioni are both kept whatever the sampling type; OnIsValid
		/// checks only the one that matches TipoCampionamento and leaves the other untouched.
		/// </summary>
		private Decimal mPercCampionamento;
		private Int32 mNumeroCampioni;
		/// <summary>
		/// CodUnMisUnita and QtaUnita are not examined in OnIsValid, so any value, including null
		/// and 0, passes validation here.
		/// </summary>
		private String mCodUnMisUnita;
		private Decimal mQtaUnita;
		private Decimal mPercDifettiRifiuto;
		private Decimal mPercDifettiAccettazione;
		/// <summary>
		/// The Nessuno member of this enum counts as unset in OnIsValid when sampling is
		/// PercentualeSulLotto.
		/// </summary>
		private TipoQuantitaApplicazioneRegole mTipoQuantitaApplicazioneRegole;
		
		public LivelloIspezioneEntity()
		{

		}

		/// <summary>
		/// Each rule adds a message whose last argument names the property at fault; the checks run
		/// in a fixed order and none returns early, so an earlier failure never hides a later one.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// With PercentualeSulLotto both the rule-quantity type and the percentage must be set:
			// PercCampionamento 0 with type Nessuno yields two messages, while 5 with any type
			// other than Nessuno yields none.
			if (this.TipoCampionamento == TipoCampionamento.PercentualeSulLotto)
			{
				if (this.TipoQuantitaApplicazioneRegole == TipoQuantitaApplicazioneRegole.Nessuno)
				{
					messageList.Add(new MessageItem("Impostare il Tipo Quantita Applicazione Regole.", -1, "TipoQuantitaApplicazioneRegole"));
				}

				// The test is for exactly 0; no other value of the percentage is checked.
				if (this.PercCampionamento == 0)
				{
					messageList.Add(new MessageItem("Impostare la Percentuale di Campionamento.", -1, "PercCampionamento"));	
				}
			}

			// The count matters only under NumeroCampioni sampling, so under any other sampling
			// type a zero count passes.
			if (this.TipoCampionamento == TipoCampionamento.NumeroCampioni && this.NumeroCampioni == 0)
			{
				messageList.Add(new MessageItem("Impostare il Numero di Campioni.", -1, "NumeroCampioni"));	
			}

			// The percentages are compared only when both are non-negative: rifiuto 2 with
			// accettazione 5 adds the message, 5 with 5 or 8 with 5 does not, and rifiuto -1 skips
			// the check whatever accettazione holds.
			if (this.PercDifettiRifiuto >= 0 && this.PercDifettiAccettazione >= 0 && this.PercDifettiRifiuto < this.PercDifettiAccettazione)
			{
				messageList.Add(new MessageItem("Perc. Difetti Rifiuto deve essere maggiore di Perc. Difetti Accetazione.", -1, "PercDifettiRifiuto"));
			}
		}

		[DataMember]
		[Column(Name="CodLivello")]
		public String CodLivello
		{
			get { return this.mCodLivello; }
			set
			{
				if (this.mCodLivello != value)
				{
					this.RaiseNotifyPropertyChanging("CodLivello");
					this.mCodLivello = value;
					this.RaiseNotifyPropertyChanged("CodLivello");
				}
			}
		}

		[DataMember]
		[Column(Name="Descrizione")]
		public String Descrizione
		{
			get { return this.mDescrizione; }
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}


		/// <summary>
		/// Stored in column GradoSeverita while the property and its notification strings use
		/// TipoLivelloIspezione, so the column name and the property name must each be changed on
		/// their own.
		/// </summary>
		[DataMember]
		[Required]
		[Column(Name="GradoSeverita")]
		public TipoLivelloIspezione TipoLivelloIspezione
		{
			get { return this.mTipoLivelloIspezione; }
			set
			{
				if (this.mTipoLivelloIspezione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoLivelloIspezione");
					this.mTipoLivelloIspezione = value;
					this.RaiseNotifyPropertyChanged("TipoLivelloIspezione");
				}
			}
		}


		[DataMember]
		[Required]
		[Column(Name="TipoCampionamento")]
		public TipoCampionamento TipoCampionamento
		{
			get { return this.mTipoCampionamento; }
			set
			{
				if (this.mTipoCampionamento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoCampionamento");
					this.mTipoCampionamento = value;
					this.RaiseNotifyPropertyChanged("TipoCampionamento");
				}
			}
		}

		[DataMember]
		[Column(Name="PercCampionamento")]
		public Decimal PercCampionamento
		{
			get { return this.mPercCampionamento; }
			set
			{
				if (this.mPercCampionamento != value)
				{
					this.RaiseNotifyPropertyChanging("PercCampionamento");
					this.mPercCampionamento = value;
					this.RaiseNotifyPropertyChanged("PercCampionamento");
				}
			}
		}

		[DataMember]
		[Column(Name="NumeroCampioni")]
		public Int32 NumeroCampioni
		{
			get { return this.mNumeroCampioni; }
			set
			{
				if (this.mNumeroCampioni != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroCampioni");
					this.mNumeroCampioni = value;
					this.RaiseNotifyPropertyChanged("NumeroCampioni");
				}
			}
		}


		[DataMember]
		[Column(Name="CodUnMisUnita")]
		public String CodUnMisUnita
		{
			get { return this.mCodUnMisUnita; }
			set
			{
				if (this.mCodUnMisUnita != value)
				{
					this.RaiseNotifyPropertyChanging("CodUnMisUnita");
					this.mCodUnMisUnita = value;
					this.RaiseNotifyPropertyChanged("CodUnMisUnita");
				}
			}
		}

		[DataMember]
		[Column(Name="QtaUnita")]
		public Decimal QtaUnita
		{
			get { return this.mQtaUnita; }
			set
			{
				if (this.mQtaUnita != value)
				{
					this.RaiseNotifyPropertyChanging("QtaUnita");
					this.mQtaUnita = value;
					this.RaiseNotifyPropertyChanged("QtaUnita");
				}
			}
		}


		[DataMember]
		[Column(Name="PercDifettiRifiuto")]
		public Decimal PercDifettiRifiuto
		{
			get { return this.mPercDifettiRifiuto; }
			set
			{
				if (this.mPercDifettiRifiuto != value)
				{
					this.RaiseNotifyPropertyChanging("PercDifettiRifiuto");
					this.mPercDifettiRifiuto = value;
					this.RaiseNotifyPropertyChanged("PercDifettiRifiuto");
				}
			}
		}

		[DataMember]
		[Column(Name="PercDifettiAccettazione")]
		public Decimal PercDifettiAccettazione
		{
			get { return this.mPercDifettiAccettazione; }
			set
			{
				if (this.mPercDifettiAccettazione != value)
				{
					this.RaiseNotifyPropertyChanging("PercDifettiAccettazione");
					this.mPercDifettiAccettazione = value;
					this.RaiseNotifyPropertyChanged("PercDifettiAccettazione");
				}
			}
		}

		[DataMember]
		[Column(Name="TipoQuantitaApplicazioneRegole")]
		public TipoQuantitaApplicazioneRegole TipoQuantitaApplicazioneRegole
		{
			get { return this.mTipoQuantitaApplicazioneRegole; }
			set
			{
				if (this.mTipoQuantitaApplicazioneRegole != value)
				{
					this.RaiseNotifyPropertyChanging("TipoQuantitaApplicazioneRegole");
					this.mTipoQuantitaApplicazioneRegole = value;
					this.RaiseNotifyPropertyChanged("TipoQuantitaApplicazioneRegole");
				}
			}
		}
		
	}
}
