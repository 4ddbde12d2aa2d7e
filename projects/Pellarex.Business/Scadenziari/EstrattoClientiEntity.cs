/*
 * Holds the customer statement parameters. The constructor presets the counterpart type and the
 * Rate analysis through their setters. FetchReportSource keeps the selected report in line with
 * TipoAnalisi. OnIsValid adds two required-date checks after the shared range check of the base
 * class. The other properties raise a changing and a changed notification only when the new value
 * differs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Parametri per lo scadenziario del cliente
	/// </summary>
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class EstrattoClientiEntity : ScadenziariCommonEntity
	{
		public EstrattoClientiEntity()
		{
			// Clienti
			TipoClienteFornitore = 1;
			// Going through the setter rather than the field means the changing and changed
			// notifications fire whenever Rate differs from the field's initial value.
			TipoAnalisi = TipoAnalisiSituazione.Rate;
		}

		public override TipoStampaScadenziari TipoStampaScadenziari => TipoStampaScadenziari.EstrattoContoClienti;

		private TipoAnalisiSituazione mTipoAnalisi;
		[DataMember]
		public TipoAnalisiSituazione TipoAnalisi
		{
			get { return mTipoAnalisi; }
			set
			{
				if (mTipoAnalisi != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoAnalisi));
					mTipoAnalisi = value;
					RaiseNotifyPropertyChanged(nameof(TipoAnalisi));
				}
			}
		}

		private Boolean mValutaRischio;
		[DataMember]
		public bool ValutaRischio
		{
			get { return mValutaRischio; }
			set
			{
				if (mValutaRischio != value)
				{
					RaiseNotifyPropertyChanging(nameof(ValutaRischio));
					mValutaRischio = value;
					RaiseNotifyPropertyChanged(nameof(ValutaRischio));
				}
			}
		}

		private DateTime mDataRischio;
		[DataMember]
		public DateTime DataRischio
		{
			get { return mDataRischio; }
			set
			{
				if (mDataRischio != value)
				{
					RaiseNotifyPropertyChanging(nameof(DataRischio));
					mDataRischio = value;
					RaiseNotifyPropertyChanged(nameof(DataRischio));
				}
			}
		}

		private bool mStampaAnnotazioni;
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "Annotazioni")]
		public bool StampaAnnotazioni
		{
			get { return mStampaAnnotazioni; }
			set
			{
				if (mStampaAnnotazioni != value)
				{
					RaiseNotifyPropertyChanging(nameof(StampaAnnotazioni));
					mStampaAnnotazioni = value;
					RaiseNotifyPropertyChanged(nameof(StampaAnnotazioni));
				}
			}
		}

		private String mOggetto;
		[DataMember]
		public String Oggetto
		{
			get { return mOggetto; }
			set
			{
				if (mOggetto != value)
				{
					RaiseNotifyPropertyChanging(nameof(Oggetto));
					mOggetto = value;
					RaiseNotifyPropertyChanged(nameof(Oggetto));
				}
			}
		}

		/// <summary>
		/// Acts only for the ReportSources and TipoAnalisi property names, and any other name
		/// leaves the selection untouched. For example, with TipoAnalisi not Rate and propertyName
		/// "TipoAnalisi", the item keyed EstrattoClientiPartita is selected.
		/// </summary>
		protected override void FetchReportSource(String propertyName)
		{
			if (propertyName == nameof(ReportSources) || 
				propertyName == nameof(TipoAnalisi))
			{
				if (TipoAnalisi == TipoAnalisiSituazione.Rate)
					ReportSources.SelectedItem = ReportSources["EstrattoClienti"];
				else
					ReportSources.SelectedItem = ReportSources["EstrattoClientiPartita"];
			}
		}

		/// <summary>
		/// Base checks run first, so a message about RateAperteDal being after RateAperteFinoAl
		/// comes before these. The two required-date checks are independent, so both messages can
		/// be added together.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
			// Controlli delle date Dal Al obbligatorie
			if (Pellarex.EstroAF.DBHelper.IsNullDate(RateAperteFinoAl))
			{
				messageList.Add(new MessageItem("Impostare la data di fine elaborazione.", -1, nameof(RateAperteFinoAl)));
			}
			if (Pellarex.EstroAF.DBHelper.IsNullDate(RateChiuseAl))
			{
				messageList.Add(new MessageItem("Impostare la data di Considera Chiusure Fino Al", -1, nameof(RateChiuseAl)));
			}
		}

	}
}
