/*
 * Holds a period code, a start and end date, a file path and an AziendaParametri string, each
 * behind a setter that raises change notifications only when the new value differs. Its OnIsValid
 * adds no messages, so no combination of values, such as an empty Periodo or a DataFine before
 * DataInizio, is reported as invalid here.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiclassificazioneBilancioPeriodoEntity : AbstractModalEntity
    {
        #region Properties

        [DataMember]
        public String Periodo
        {
            get
            {
                return mPeriodo;
            }
            set
            {
                // String != compares by value, ordinally and case-sensitively, so a change of
                // letter case alone still raises both notifications, and null and the empty string
                // count as different.
                if (mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        public DateTime DataInizio
        {
            get
            {
                return mDataInizio;
            }
            set
            {
                // DateTime != compares ticks, so a change in the time of day alone counts as a
                // change and raises the notifications.
                if (mDataInizio != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    this.RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        [DataMember]
        public DateTime DataFine
        {
            get
            {
                return mDataFine;
            }
            set
            {
                if (mDataFine != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    this.RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }


        [DataMember]
        public String PercorsoFile
        {
            get
            {
                return mPercorsoFile;
            }
            set
            {
                if (mPercorsoFile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoFile");
                    mPercorsoFile = value;
                    this.RaiseNotifyPropertyChanged("PercorsoFile");
                }
            }
        }

        [DataMember]
        public String AziendaParametri
        {
            get
            {
                return mAziendaParametri;
            }
            set
            {
                if (mAziendaParametri != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaParametri");
                    mAziendaParametri = value;
                    this.RaiseNotifyPropertyChanged("AziendaParametri");
                }
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// The backing fields are declared after the properties; declaration order has no effect on
        /// the accessors that use them.
        /// </summary>
        private String mPeriodo;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private String mPercorsoFile;
        private String mAziendaParametri;
        #endregion

        #region Override

        /// <summary>
        /// Overrides without calling base.OnIsValid, so the base class's validation does not run
        /// for this entity and the message list is returned as received.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion
    }
}
