/*
 * Carries three parameters, Commessa, SottoCommessa and CausaleAnalitica, for a label report. Each
 * is declared with DataParameter in the LocationParameters group. Setters raise the changing and
 * changed notifications around the write only when the value changes. Validation simply defers to
 * the base class.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EtichetteClientiFornitoriAnaliticaReportEntity : InvioMailBaseReportEntity
    {
        #region Members

        private string mCommessa;
        private string mSottoCommessa;
        private string mCausaleAnalitica;

        #endregion

        #region Properties

        /// <summary>
        /// Unlike the RecordSelections parameters of the other report entities, these three name
        /// only a group, with no FieldName, TableName or Operator.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Commessa
        {
            get { return mCommessa; }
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

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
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

        #endregion

        /// <summary>
        /// Adds no rule of its own; the override only forwards the message list to base.OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
