/*
 * Holds the filter values for a report: date ranges on DataDistinta and DataPresentazione, a
 * NumeroDistinta range, the state, the bank, the presentation type, the currency and the payment
 * type, plus several flags and descriptions. Every property stores its value in a private field
 * and raises the inherited changing and changed notifications around each real change. Attributes
 * choose which members are serialized, which become named location parameters, and which source
 * property feeds them. Validation runs through OnIsValid, which calls the base check and then
 * CheckDate to reject any date range whose start falls after its end.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// Base class that carries all the fields, the notifications and the validation; the empty
	/// derived entity at the end of the file is the concrete type.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DistinteAnticipiReportBaseEntity : InvioMailBaseReportEntity
	{
		/// <summary>
		/// Backing fields for the properties below. Within this class they are written only through
		/// the setters, so every change goes through the notification pair.
		/// </summary>
		private DateTime mDataDistintaDa;
		private DateTime mDataDistintaA;
		private string mNumeroDistintaDa;
		private string mNumeroDistintaA;
		private DateTime mDataPresentazioneDa;
		private DateTime mDataPresentazioneA;
		private StatoDistinteAnticipi mStatoDistinta;
		private int mBancaPresentazione;
		private TipoPresentazioneAnticipi mTipoPresentazione;
		private bool mCodiceIban;
		private bool mAbilitaGestioneDateValidita;
		private bool mRicalcolaScadenzeFatture;
		private string mDescrizioneBanca;
		private string mDivisa;
		private int mTipologiePagamento;
		private string mDescrizioneTipologiaPagamento;

        /// <summary>
        /// Lower bound of the DataDistinta range. Both bounds name the same SourcePropertyName, so
        /// one input property feeds both ends, and both start from the same dynamic default.
        /// </summary>
        [DataMember]
		[DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.DataDistintaDal)]
		[MapInputProperty(SourcePropertyName = "DataDistinta")]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
		public DateTime DataDistintaDa
		{
		    get { return mDataDistintaDa; }
		    set
		    {
		        // The equality guard means that assigning the current value raises no
		        // notification. Changing fires before the field is written and Changed fires after
		        // it, so a Changing handler still reads the old value through the getter.
		        if (mDataDistintaDa != value)
		        {
                    RaiseNotifyPropertyChanging("DataDistintaDa");
                    mDataDistintaDa = value;
                    RaiseNotifyPropertyChanged("DataDistintaDa");
                }
	        }
		}

        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.DataDistintaAl)]
        [MapInputProperty(SourcePropertyName = "DataDistinta")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataDistintaA
		{
			get {return mDataDistintaA;}
			set 
			{
	            if (mDataDistintaA != value)
		        {
		            RaiseNotifyPropertyChanging("DataDistintaA");
		            mDataDistintaA = value;
		            RaiseNotifyPropertyChanged("DataDistintaA");
		        }
	        }
        }

        /// <summary>
        /// The string bounds of the NumeroDistinta range give no parameter Name, unlike the date
        /// ranges, and no validation below compares them.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        [MapInputProperty(SourcePropertyName = "NumeroDistinta")]
        public  string NumeroDistintaDa
		{
			get { return mNumeroDistintaDa; }
			set 
			{
	            if (mNumeroDistintaDa != value)
		        {
		            RaiseNotifyPropertyChanging("NumeroDistintaDa");
		            mNumeroDistintaDa = value;
		            RaiseNotifyPropertyChanged("NumeroDistintaDa");
		        }
	        }
        }

        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        [MapInputProperty(SourcePropertyName = "NumeroDistinta")]
        public  string NumeroDistintaA
        {
			get { return mNumeroDistintaA; }
        	set 
        	{
	            if (mNumeroDistintaA != value)
		        {
		            RaiseNotifyPropertyChanging("NumeroDistintaA");
		            mNumeroDistintaA = value;
		            RaiseNotifyPropertyChanged("NumeroDistintaA");
		        }
			}
        }

        /// <summary>
        /// The presentation-date range follows the same pattern as DataDistinta and is checked
        /// separately by CheckDate.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.DataPresentazioneDal)]
        [MapInputProperty(SourcePropertyName = "DataPresentazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataPresentazioneDa
        {
			get { return mDataPresentazioneDa; }
			set 
			{
	            if (mDataPresentazioneDa != value)
		        {
		            RaiseNotifyPropertyChanging("DataPresentazioneDa");
		            mDataPresentazioneDa = value;
		            RaiseNotifyPropertyChanged("DataPresentazioneDa");
		        }
			}
        }
        
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.DataPresentazioneAl)]
        [MapInputProperty(SourcePropertyName = "DataPresentazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataPresentazioneA
		{
			get { return mDataPresentazioneA; }
			set 
			{
	            if (mDataPresentazioneA != value)
		        {
		            RaiseNotifyPropertyChanging("DataPresentazioneA");
		            mDataPresentazioneA = value;
		            RaiseNotifyPropertyChanged("DataPresentazioneA");
		        }
			}
        }

        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.StatoDistinta)]
        [MapInputProperty(SourcePropertyName = "StatoDistinta")]
        public StatoDistinteAnticipi StatoDistinta
		{
			get { return mStatoDistinta; }
			set 
			{
	            if (mStatoDistinta != value)
		        {
		            RaiseNotifyPropertyChanging("StatoDistinta");
		            mStatoDistinta = value;
		            RaiseNotifyPropertyChanged("StatoDistinta");
		        }
			}
        }
        
        /// <summary>
        /// This property is exposed under the parameter name BancaDitta and mapped from the
        /// BancaDitta source property, so its own name differs from both.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.BancaDitta)]
        [MapInputProperty(SourcePropertyName = "BancaDitta")]
        public int BancaPresentazione
		{
			get { return mBancaPresentazione; }
			set 
			{
	            if (mBancaPresentazione != value)
		        {
		            RaiseNotifyPropertyChanging("BancaPresentazione");
		            mBancaPresentazione = value;
		            RaiseNotifyPropertyChanged("BancaPresentazione");
		        }
			}
        }

        /// <summary>
        /// A location parameter with no explicit Name and no input mapping.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        public TipoPresentazioneAnticipi TipoPresentazione
		{
			get { return mTipoPresentazione; }
			set 
			{
	            if (mTipoPresentazione != value)
		        {
		            RaiseNotifyPropertyChanging("TipoPresentazione");
		            mTipoPresentazione = value;
		            RaiseNotifyPropertyChanged("TipoPresentazione");
		        }
			}
        }

		/// <summary>
		/// This flag and the members up to DescrizioneBanca are serialized but carry no
		/// DataParameter attribute, so they are not exposed as report parameters.
		/// </summary>
		[DataMember]
		public bool CodiceIban
		{
			get { return mCodiceIban; }
			set 
			{
	            if (mCodiceIban != value)
		        {
		            RaiseNotifyPropertyChanging("CodiceIban");
		            mCodiceIban = value;
		            RaiseNotifyPropertyChanged("CodiceIban");
		        }
			}
		}

		[DataMember]
		public bool AbilitaGestioneDateValidita
		{
			get { return mAbilitaGestioneDateValidita; }
			set 
			{
	            if (mAbilitaGestioneDateValidita != value)
		        {
		            RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
		            mAbilitaGestioneDateValidita = value;
		            RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
		        }
			}
		}

		[DataMember]
		public bool RicalcolaScadenzeFatture
		{
			get { return mRicalcolaScadenzeFatture; }
			set 
			{
	            if (mRicalcolaScadenzeFatture != value)
		        {
		            RaiseNotifyPropertyChanging("RicalcolaScadenzeFatture");
		            mRicalcolaScadenzeFatture = value;
		            RaiseNotifyPropertyChanged("RicalcolaScadenzeFatture");
		        }
			}
		}

		[DataMember]
		public string DescrizioneBanca
		{
			get { return mDescrizioneBanca; }
			set 
			{
	            if (mDescrizioneBanca != value)
		        {
		            RaiseNotifyPropertyChanging("DescrizioneBanca");
		            mDescrizioneBanca = value;
		            RaiseNotifyPropertyChanged("DescrizioneBanca");
		        }
			}
		}

		/// <summary>
		/// Exposed as the CodDivisa parameter.
		/// </summary>
		[DataMember]
		[DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.CodDivisa)]
		public string Divisa
		{
			get { return mDivisa; }
			set 
			{
	            if (mDivisa != value)
		        {
		            RaiseNotifyPropertyChanging("Divisa");
		            mDivisa = value;
		            RaiseNotifyPropertyChanged("Divisa");
		        }
			}
		}

		/// <summary>
		/// A single int sent as the IdTipologiaPagamento parameter. DescrizioneTipologiaPagamento
		/// below travels with it but is not a parameter.
		/// </summary>
		[DataMember]
		[DataParameter(Group = DataParameter.LocationParametersGroup, Name = ParameterNames.IdTipologiaPagamento)]
		public int TipologiePagamento
		{
			get { return mTipologiePagamento; }
			set 
			{
	            if (mTipologiePagamento != value)
		        {
		            RaiseNotifyPropertyChanging("TipologiePagamento");
		            mTipologiePagamento = value;
		            RaiseNotifyPropertyChanged("TipologiePagamento");
		        }
			}
		}

		[DataMember]
		public string DescrizioneTipologiaPagamento
		{
			get { return mDescrizioneTipologiaPagamento; }
			set 
			{
	            if (mDescrizioneTipologiaPagamento != value)
		        {
		            RaiseNotifyPropertyChanging("DescrizioneTipologiaPagamento");
		            mDescrizioneTipologiaPagamento = value;
		            RaiseNotifyPropertyChanged("DescrizioneTipologiaPagamento");
		        }
			}
		}

        /// <summary>
        /// The base validation runs first, so its messages are already in the list when CheckDate
        /// inspects it.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // The summary message is appended after the per-range labels that CheckDate added.
            if (!CheckDate(messageList))
            {
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione"));
            }
        }

        /// <summary>
        /// Each range is compared only when neither end counts as null for DBHelper.IsNullDate, so
        /// a half-open range passes. For example, DataPresentazioneDa on day 10 and
        /// DataPresentazioneA on day 3 of the same month add "Data Presentazione: ", and then
        /// OnIsValid appends the summary.
        /// </summary>
        private bool CheckDate(MessageList messageList)
        {
            // The comparison is strict, so equal start and end dates are accepted.
            if (!DBHelper.IsNullDate(DataDistintaDa) && !DBHelper.IsNullDate(DataDistintaA) && ( DataDistintaDa > DataDistintaA ))
            {
                messageList.Add(new MessageItem("Data Distinta: "));
            }
            if (!DBHelper.IsNullDate(DataPresentazioneDa) && !DBHelper.IsNullDate(DataPresentazioneA) && (DataPresentazioneDa > DataPresentazioneA))
            {
                messageList.Add(new MessageItem("Data Presentazione: "));
            }
            // The result reflects the whole list, not only this method's additions: a message
            // already added by base.OnIsValid also yields false and brings in the summary message.
            return messageList.IsEmpty;
        }
    }

	/// <summary>
	/// Adds no members and keeps the same data contract namespace as its base.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DistinteAnticipiReportEntity : DistinteAnticipiReportBaseEntity
	{
	}
}
