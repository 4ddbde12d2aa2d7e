/*
 * Abstract base for job-based analytic balances. It adds filters for job, sub-job, analytic cause,
 * business line and product line, plus three document-type flags, all published in the
 * LocationParameters group. Each setter raises changing and changed notifications only when the
 * value differs. Validation chains to the inherited method, which adds nothing, then warns when no
 * document type is selected. Concrete subclasses supply TipoBilancio.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public abstract class BilancioAnaliticoComEntity : BilancioAnaliticoEntity
    {
    	/// <summary>
    	/// Strings start as null and flags as false, so a new instance has no document type
    	/// selected and gets the OnIsValid warning until one flag is set.
    	/// </summary>
    	string mCommessa;
		string mSottocommessa;
		string mCausaleAnalitica;
		bool mConsideraDefinitivi;
		bool mConsideraProvvisori;
		bool mConsideraIncerti;
		string mLineaBusiness;
		string mLineaProdotto;
		
		public BilancioAnaliticoComEntity() : base()
        {
			
        }
		
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                	RaiseNotifyPropertyChanging("Commessa");
                	mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
		
		/// <summary>
		/// This is the only parameter here that sets Name explicitly, and it sets it to the
		/// property's own name.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "Sottocommessa")]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                	RaiseNotifyPropertyChanging("Sottocommessa");
                	mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
		
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }
            set
            {
                if (mCausaleAnalitica != value)
                {
                	RaiseNotifyPropertyChanging("CausaleAnalitica");
                	mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }
		
		/// <summary>
		/// The three Considera flags choose which document types enter the analysis, and OnIsValid
		/// requires at least one of them.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraDefinitivi
        {
            get
            {
                return mConsideraDefinitivi;
            }
            set
            {
                if (mConsideraDefinitivi != value)
                {
                	RaiseNotifyPropertyChanging("ConsideraDefinitivi");
                	mConsideraDefinitivi = value;
                    RaiseNotifyPropertyChanged("ConsideraDefinitivi");
                }
            }
        }
		
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraProvvisori
        {
            get
            {
                return mConsideraProvvisori;
            }
            set
            {
                if (mConsideraProvvisori != value)
                {
                	RaiseNotifyPropertyChanging("ConsideraProvvisori");
                	mConsideraProvvisori = value;
                    RaiseNotifyPropertyChanged("ConsideraProvvisori");
                }
            }
        }
		
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraIncerti
        {
            get
            {
                return mConsideraIncerti;
            }
            set
            {
                if (mConsideraIncerti != value)
                {
                	RaiseNotifyPropertyChanging("ConsideraIncerti");
                	mConsideraIncerti = value;
                    RaiseNotifyPropertyChanged("ConsideraIncerti");
                }
            }
        }
		
		/// <summary>
		/// LineaBusiness and LineaProdotto are independent strings; nothing here checks them
		/// against each other or against Commessa.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string LineaBusiness
        {
            get
            {
                return mLineaBusiness;
            }
            set
            {
                if (mLineaBusiness != value)
                {
                	RaiseNotifyPropertyChanging("LineaBusiness");
                	mLineaBusiness = value;
                    RaiseNotifyPropertyChanged("LineaBusiness");
                }
            }
        }
		
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string LineaProdotto
        {
            get
            {
                return mLineaProdotto;
            }
            set
            {
                if (mLineaProdotto != value)
                {
                	RaiseNotifyPropertyChanging("LineaProdotto");
                	mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }
		
		/// <summary>
		/// The base call reaches BilancioAnaliticoEntity.OnIsValid, whose body is empty, so the
		/// check below is the only message this chain adds.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
			
			// With definitivi false, provvisori false and incerti true the check passes; only all
			// three false adds the single warning.
			if (!ConsideraDefinitivi && !ConsideraProvvisori && !ConsideraIncerti)
            {
                messageList.Add(new MessageItem("Indicare almeno un tipo di documento per l'analisi.", -1, "ConsideraDocumentiDefinitivi", MessageType.Warning));
            }
			
		}
		
    }
}
