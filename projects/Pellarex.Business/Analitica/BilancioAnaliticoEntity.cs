/*
 * Root of the analytic balance parameter entities, built on the mail-capable report entity base.
 * It holds an analytic account range, the option to skip accounts with no movements, and two
 * competence periods, current (EC) and previous (EP), each with a start and an end date.
 * Subclasses choose the balance kind through TipoBilancio and add their own filters and checks.
 * The dates are published as LocationParameters under shorter names, while the account range is
 * serialized with no DataParameter mapping.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
    public abstract class BilancioAnaliticoEntity : InvioMailBaseReportEntity
    {
		/// <summary>
		/// The DateTime fields start at DateTime.MinValue, not null; the comparative subclass tests
		/// them for the unset state with DBHelper.IsNullDate.
		/// </summary>
		bool mEscludiContiNonMovimentati;
		string mDalContoAnalitico;
		string mAlContoAnalitico;
        DateTime mDataCompetenzaECDal;
        DateTime mDataCompetenzaECAl;
        DateTime mDataCompetenzaEPDal;
        DateTime mDataCompetenzaEPAl;

        public BilancioAnaliticoEntity() : base()
        {
			
        }
		
		/// <summary>
		/// Each concrete subclass returns one fixed value, so the balance kind needs no stored
		/// field.
		/// </summary>
		public abstract TipoBilancioAnalitico TipoBilancio
        {
            get;
        }
		
		/// <summary>
		/// Published in the Formulas group under the name SoloMovimentati instead of the property
		/// name.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "Formulas", Name = "SoloMovimentati")]
        public bool EscludiContiNonMovimentati
        {
            get
            {
                return mEscludiContiNonMovimentati;
            }
            set
            {
                if (mEscludiContiNonMovimentati != value)
                {
                	RaiseNotifyPropertyChanging("EscludiContiNonMovimentati");
                	mEscludiContiNonMovimentati = value;
                    RaiseNotifyPropertyChanged("EscludiContiNonMovimentati");
                }
            }
        }
		
		/// <summary>
		/// Lower bound of the analytic account range, paired with AlContoAnalitico; neither setter
		/// checks that the lower bound does not exceed the upper.
		/// </summary>
		[DataMember]
        public string DalContoAnalitico
        {
            get
            {
                return mDalContoAnalitico;
            }
            set
            {
                if (mDalContoAnalitico != value)
                {
                	RaiseNotifyPropertyChanging("DalContoAnalitico");
                	mDalContoAnalitico = value;
                    RaiseNotifyPropertyChanged("DalContoAnalitico");
                }
            }
        }
		
		[DataMember]
        public string AlContoAnalitico
        {
            get
            {
                return mAlContoAnalitico;
            }
            set
            {
                if (mAlContoAnalitico != value)
                {
                	RaiseNotifyPropertyChanging("AlContoAnalitico");
                	mAlContoAnalitico = value;
                    RaiseNotifyPropertyChanged("AlContoAnalitico");
                }
            }
        }
		
        /// <summary>
        /// In the comparative subclass the EC dates only decide whether ImpostaDate fills the
        /// matching EP date.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataCompECDal")]
        public DateTime DataCompetenzaECDal
        {
            get
            {
                return mDataCompetenzaECDal;
            }
            set
            {
                if (mDataCompetenzaECDal != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaECDal");
                    mDataCompetenzaECDal = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaECDal");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataCompECAl")]
        public DateTime DataCompetenzaECAl
        {
            get
            {
                return mDataCompetenzaECAl;
            }
            set
            {
                if (mDataCompetenzaECAl != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaECAl");
                    mDataCompetenzaECAl = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaECAl");
                }
            }
        }
		
		/// <summary>
		/// EP dates can be assigned directly or derived by
		/// BilancioAnaliticoCdcComparatoEntity.ImpostaDate; whichever assignment runs last wins.
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataCompEPDal")]
        public DateTime DataCompetenzaEPDal
        {
            get
            {
                return mDataCompetenzaEPDal;
            }
            set
            {
                if (mDataCompetenzaEPDal != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaEPDal");
                    mDataCompetenzaEPDal = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaEPDal");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataCompEPAl")]
        public DateTime DataCompetenzaEPAl
        {
            get
            {
                return mDataCompetenzaEPAl;
            }
            set
            {
                if (mDataCompetenzaEPAl != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaEPAl");
                    mDataCompetenzaEPAl = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaEPAl");
                }
            }
        }
		
		/// <summary>
		/// The body is empty and does not call base, so subclasses that chain here get no messages
		/// from this level or any level above.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            
        }
		
    }
}
