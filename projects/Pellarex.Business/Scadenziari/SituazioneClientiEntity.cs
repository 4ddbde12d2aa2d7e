/*
 * Holds the options for the customer situation report on top of ScadenziariCommonEntity, each kept
 * as a serializable property that raises change notifications only when its value really changes.
 * FetchReportSource turns the valuation date, the analysis type and the currency flag into one of
 * five named report sources. OnIsValid adds two date checks after the base validation. The
 * constructor sets TipoClienteFornitore to 1 and starts with open maturities analysed by
 * instalment.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	[DataContract(Namespace = "http://www.software-house.example/entity")]
	public class SituazioneClientiEntity : ScadenziariCommonEntity
	{
		/// <summary>
		/// Defaults are assigned through the property setters, so a setter whose default differs
		/// from the field's initial value raises its changing and changed notifications while the
		/// object is being built.
		/// </summary>
		public SituazioneClientiEntity()
		{
			TipoClienteFornitore = 1;

			TipologiaScadenze = TipoScadenze.SoloAperte;
			TipoAnalisi = TipoAnalisiSituazione.Rate;
		}

		/// <summary>
		/// Chooses the currency layouts in FetchReportSource, but only when DataValutazioneImporti
		/// is a null date.
		/// </summary>
		private bool mImportiInDivisa;
		[DataMember]
		public bool ImportiInDivisa
		{
			get{ return mImportiInDivisa;}
			// Raises PropertyChanging before storing the value and PropertyChanged after it, and
			// raises nothing when the same value is assigned again; every setter in this class
			// follows this pattern.
			set
			{
				if(mImportiInDivisa!=value)
				{
					RaiseNotifyPropertyChanging("ImportiInDivisa");
					mImportiInDivisa=value;
					RaiseNotifyPropertyChanged("ImportiInDivisa"); 
				}
			}
		}

		private TipoAnalisiSituazione mTipoAnalisi;
		[DataMember]
		public TipoAnalisiSituazione TipoAnalisi
		{
			get{ return mTipoAnalisi;}
			set
			{
				if(mTipoAnalisi!=value)
				{
					RaiseNotifyPropertyChanging("TipoAnalisi");
					mTipoAnalisi=value;
					RaiseNotifyPropertyChanged("TipoAnalisi"); 
				}
			}
		}


		/// <summary>
		/// When this is SoloAperte, OnIsValid also requires RateAperteFinoAl.
		/// </summary>
		private TipoScadenze mTipologiaScadenze;
		[DataMember]
		public TipoScadenze TipologiaScadenze
		{
			get{ return mTipologiaScadenze;}
			set
			{
				if(mTipologiaScadenze!=value)
				{
					RaiseNotifyPropertyChanging("TipologiaScadenze");
					mTipologiaScadenze=value;
					RaiseNotifyPropertyChanged("TipologiaScadenze"); 
				}
			}
		}


		private bool mRiepilogoEffetti;
		[DataMember]
		public bool RiepilogoEffetti
		{
			get{ return mRiepilogoEffetti;}
			set
			{
				if(mRiepilogoEffetti!=value)
				{
					RaiseNotifyPropertyChanging("RiepilogoEffetti");
					mRiepilogoEffetti=value;
					RaiseNotifyPropertyChanged("RiepilogoEffetti"); 
				}
			}
		}

		private bool mValutaRischio;
		[DataMember]
		public bool ValutaRischio
		{
			get{ return mValutaRischio;}
			set
			{
				if(mValutaRischio!=value)
				{
					RaiseNotifyPropertyChanging("ValutaRischio");
					mValutaRischio=value;
					RaiseNotifyPropertyChanged("ValutaRischio"); 
				}
			}
		}

		private DateTime mDataRischio;
		[DataMember]
		public DateTime DataRischio
		{
			get{ return mDataRischio;}
			set
			{
				if(mDataRischio!=value)
				{
					RaiseNotifyPropertyChanging("DataRischio");
					mDataRischio=value;
					RaiseNotifyPropertyChanged("DataRischio"); 
				}
			}
		}

		/// <summary>
		/// Published as the parameter CodContoAnagrafico, a name that differs from the property's
		/// own.
		/// </summary>
		private string mContoAnagrafico;
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "CodContoAnagrafico")]
		public string ContoAnagrafico
		{
			get { return mContoAnagrafico; }
			set
			{
				if (mContoAnagrafico != value)
				{
					RaiseNotifyPropertyChanging("ContoAnagrafico");
					mContoAnagrafico = value;
					RaiseNotifyPropertyChanged("ContoAnagrafico");
				}
			}
		}

		
		private bool mOrdinaContoAnagrafico;
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "OrdinaContoAnagrafico")]
		public bool OrdinaContoAnagrafico
		{
			get { return mOrdinaContoAnagrafico; }
			set
			{
				if (mOrdinaContoAnagrafico != value)
				{
					RaiseNotifyPropertyChanging("OrdinaContoAnagrafico");
					mOrdinaContoAnagrafico = value;
					RaiseNotifyPropertyChanged("OrdinaContoAnagrafico");
				}
			}
		}

		public override TipoStampaScadenziari TipoStampaScadenziari
		{
			get { return TipoStampaScadenziari.SituazioneClienti;}
		}

		/// <summary>
		/// Chooses again only for the four listed property names. A set valuation date wins over
		/// both other options; otherwise a TipoAnalisi of Rate picks the instalment layouts and any
		/// other value picks the Partita ones. For example, with a null date, TipoAnalisi Rate and
		/// ImportiInDivisa true, SituazioneClientiDivisa is selected.
		/// </summary>
		protected override void FetchReportSource(string propertyName)
		{
			if (propertyName == "ReportSources"
			   || propertyName == "DataValutazioneImporti"
			   || propertyName == "TipoAnalisi" 
			   || propertyName == "ImportiInDivisa")
			{
				if (!DBHelper.IsNullDate(DataValutazioneImporti))
				{
					ReportSources.SelectedItem = ReportSources["SituazioneClientiValutazione"];
				}
				else if (TipoAnalisi == TipoAnalisiSituazione.Rate)
				{
					if (ImportiInDivisa)
						ReportSources.SelectedItem = ReportSources["SituazioneClientiDivisa"];
					else
						ReportSources.SelectedItem = ReportSources["SituazioneClienti"];
				}
				else
				{
					if (ImportiInDivisa)
						ReportSources.SelectedItem = ReportSources["SituazioneClientiPartitaDivisa"];
					else
						ReportSources.SelectedItem = ReportSources["SituazioneClientiPartita"];
				}
			}
		}

		/// <summary>
		/// The base checks run first and then these are appended. The two checks are independent,
		/// so both messages can be added at once. RateChiuseAl is always required, while
		/// RateAperteFinoAl is required only for SoloAperte.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
			if (TipologiaScadenze == TipoScadenze.SoloAperte && DBHelper.IsNullDate(RateAperteFinoAl))
				messageList.Add(new MessageItem("Impostare la data di fine elaborazione.", -1, "RateAperteFinoAl"));

			if (DBHelper.IsNullDate(RateChiuseAl))
				messageList.Add(new MessageItem("Impostare la data di Considera Chiusure Fino Al", -1, "RateChiuseAl"));
		}
	}
}
