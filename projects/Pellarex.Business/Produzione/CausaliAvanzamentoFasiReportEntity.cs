/*
 * Holds a pair of codes for a report built on InvioMailBaseReportEntity. Both are string data
 * members whose setters notify only on a real change. Neither declares a DataParameter, and the
 * class adds no validation of its own.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class CausaliAvanzamentoFasiReportEntity : InvioMailBaseReportEntity
	{
        #region Membri privati
        String mCodiceDa;
        String mCodiceA;
        #endregion

        #region Override metodi

        /// <summary>
        /// Nothing is checked here, so the pair may be empty or in either order as far as this
        /// override is concerned.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion

        #region Proprietà
        
        /// <summary>
        /// CodiceDa and CodiceA both carry StringLen(10) and a MapInputProperty naming the same
        /// source property, Causale, so both ends of the pair share one declared source.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Causale")]
        public String CodiceDa
        {
            get
            {
                return mCodiceDa;
            }
            set
            {
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Causale")]
        public String CodiceA
        {
            get
            {
                return mCodiceA;
            }
            set
            {
                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }
        #endregion
    }
}
