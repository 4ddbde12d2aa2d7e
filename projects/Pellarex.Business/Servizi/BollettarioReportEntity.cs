using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    ///     Entità contenitore dei criteri di filtro per la stampa report del bollettario
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BollettarioReportEntity : InvioMailBaseReportEntity
    {
        #region Membri privati

        /// <summary>
        /// All bounds start at zero until set. OnIsValid adds no messages, so any pair passes
        /// validation, including a start greater than the end.
        /// </summary>
        private Int32 mAnnoDa;
        private Int32 mAnnoA;
        private Int32 mBollettarioDa;
        private Int32 mBollettarioA;
        private TipoBollettario mTipoBollettario;

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        ///     Recupera o imposta l'esercizio di partenza nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Anno")]
        public Int32 AnnoDa
        {
            // AnnoDa and AnnoA both name Anno as source property, so mapping from one input record
            // fills both bounds with the same value, e.g. Anno 2023 gives 2023–2023. None of these
            // properties declares a DataParameter, so that attribute turns none of them into
            // record-selection conditions.
            get { return mAnnoDa; }
            set
            {
                // Same guarded pattern as every setter: no events when the value is unchanged,
                // Changing before the assignment and Changed after.
                if (mAnnoDa != value)
                {
                    RaiseNotifyPropertyChanging("AnnoDa");
                    mAnnoDa = value;
                    RaiseNotifyPropertyChanged("AnnoDa");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta l'esercizio di fine nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Anno")]
        public Int32 AnnoA
        {
            get { return mAnnoA; }
            set
            {
                if (mAnnoA != value)
                {
                    RaiseNotifyPropertyChanging("AnnoA");
                    mAnnoA = value;
                    RaiseNotifyPropertyChanged("AnnoA");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta il bollettario  di partenza nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdBollettario")]
        public Int32 BollettarioDa
        {
            // As with the years, both bollettario bounds take IdBollettario as source, so mapping
            // gives start and end the same value.
            get { return mBollettarioDa; }
            set
            {
                if (mBollettarioDa != value)
                {
                    RaiseNotifyPropertyChanging("BollettarioDa");
                    mBollettarioDa = value;
                    RaiseNotifyPropertyChanged("BollettarioDa");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta il bollettario di fine nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdBollettario")]
        public Int32 BollettarioA
        {
            get { return mBollettarioA; }
            set
            {
                if (mBollettarioA != value)
                {
                    RaiseNotifyPropertyChanging("BollettarioA");
                    mBollettarioA = value;
                    RaiseNotifyPropertyChanged("BollettarioA");
                }
            }
        }


        /// <summary>
        ///     Recupera o imposta il tipo
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoBollettario")]
        public TipoBollettario TipoBollettario
        {
            // A single value rather than a range. The enum default applies until it is set, and no
            // value is rejected here.
            get { return mTipoBollettario; }
            set
            {
                if (mTipoBollettario != value)
                {
                    RaiseNotifyPropertyChanging("TipoBollettario");
                    mTipoBollettario = value;
                    RaiseNotifyPropertyChanged("TipoBollettario");
                }
            }
        }

        #endregion

        #region Metodi di NotifyPropertyChanged Members

        /// <summary>
        ///     Validà i parametri dell'entità
        /// </summary>
        /// <param name="messageList">lista dei messaggi di errore </param>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
    }
}
