/*
 * Holds the options for the supplier situation report, with the same change-notifying serializable
 * properties as the customer entity but without the risk-valuation and effects-summary options.
 * The constructor sets TipoClienteFornitore to 2. FetchReportSource picks among the Fornitori
 * report sources using the same precedence as the customer entity, and OnIsValid adds the same two
 * date checks after the base validation.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	[DataContract(Namespace = "http://www.software-house.example/entity")]
	public class SituazioneFornitoriEntity : ScadenziariCommonEntity
	{
		/// <summary>
		/// TipoAnalisi is assigned before TipologiaScadenze here, and each assignment goes through
		/// its setter, so notifications can fire during construction.
		/// </summary>
		public SituazioneFornitoriEntity()
		{
			TipoClienteFornitore = 2;
			TipoAnalisi = TipoAnalisiSituazione.Rate;

			TipologiaScadenze = TipoScadenze.SoloAperte;
		}

		private bool mImportiInDivisa;
		[DataMember]
		public bool ImportiInDivisa
		{
			get{ return mImportiInDivisa;}
			// The value is stored only when it differs. The changing notification comes before the
			// store and the changed notification after it.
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

		/// <summary>
		/// Published as the parameter CodContoAnagrafico rather than under the property name.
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
			get { return TipoStampaScadenziari.SituazioneFornitori;}
		}

		/// <summary>
		/// Only the four listed names cause a new choice. For example, if DataValutazioneImporti is
		/// set, SituazioneFornitoriValutazione is selected whatever TipoAnalisi and ImportiInDivisa
		/// are. With a null date, TipoAnalisi not Rate and ImportiInDivisa false,
		/// SituazioneFornitoriPartita is selected.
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
					ReportSources.SelectedItem = ReportSources["SituazioneFornitoriValutazione"];
				}
				else if (TipoAnalisi == TipoAnalisiSituazione.Rate)
				{
					if (ImportiInDivisa)
						ReportSources.SelectedItem = ReportSources["SituazioneFornitoriDivisa"];
					else
						ReportSources.SelectedItem = ReportSources["SituazioneFornitori"];
				}
				else
				{
					if (ImportiInDivisa)
						ReportSources.SelectedItem = ReportSources["SituazioneFornitoriPartitaDivisa"];
					else
						ReportSources.SelectedItem = ReportSources["SituazioneFornitoriPartita"];
				}
			}
		}

		/// <summary>
		/// Appends to the base messages. RateChiuseAl is always checked, while RateAperteFinoAl is
		/// checked only for SoloAperte, so both messages can appear together.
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
