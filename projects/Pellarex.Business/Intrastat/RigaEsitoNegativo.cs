/*
 * Defines one line of a rejected outcome as a temp table item holding an error id and its message.
 * Each setter compares the new value with the stored one and, only when they differ, raises the
 * changing notification, stores the value, then raises the changed notification, so assigning an
 * equal value raises no events.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// Rejected-outcome line. It uses the same column name, IdErrore, as TestaEsitoNegativo.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativo : AbstractTempTableItem
    {
        /// <summary>
        /// The field mIdDocRelationInfo backs IdErrore, and the events carry the name "IdErrore".
        /// </summary>
        int mIdDocRelationInfo;
        string mMessaggioErrore;

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MessaggioErrore")]
        public string MessaggioErrore
        {
            get { return mMessaggioErrore; }
            set
            {
                // String != compares text, so assigning a different string instance with the same
                // characters raises no events.
                if (mMessaggioErrore != value)
                {
                    RaiseNotifyPropertyChanging("MessaggioErrore");
                    mMessaggioErrore = value;
                    RaiseNotifyPropertyChanged("MessaggioErrore");
                }
            }
        }
    }
}
