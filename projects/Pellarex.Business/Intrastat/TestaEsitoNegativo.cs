/*
 * Carries an error id and an error message as a serializable data contract whose setters notify
 * only on a real change.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativo : AbstractTempTableItem
    {
        /// <summary>
        /// IdErrore is backed by mIdDocRelationInfo; the field name does not match, but the
        /// property, the column and the notifications all use IdErrore.
        /// </summary>
        int mIdDocRelationInfo;
        string mErrore;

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
        [Pellarex.EstroAF.Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                // A null message replacing a non-null one counts as a change and raises both
                // notifications.
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }
    }
}
