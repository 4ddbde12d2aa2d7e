/*
 * A report entity with a pair of code bounds as its only fields, adding them to the mail-sending
 * report base. Each bound is a backing field behind a property that raises change hooks around
 * every real change.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContributiConaiReportEntity : InvioMailBaseReportEntity
    {
        #region fields
        /// <summary>
        /// Both bounds start null; this class neither orders nor compares them with each other.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        #endregion

        /// <summary>
        /// The body is empty and the base is not called, so this entity adds no validation messages
        /// of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
            
        #region properties
        /// <summary>
        /// Both bounds carry the same MapInputProperty source name, Materiale, and the same length
        /// of 10, so they map from one input property.
        /// </summary>
        [DataMember, StringLen(10), MapInputProperty(SourcePropertyName = "Materiale")]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // The hooks fire only when the value differs, and the Changing call runs while the
                // old value is still stored. The string literal must match the property name,
                // which the compiler does not check.
                if (mDalCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    this.RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        [DataMember, StringLen(10), MapInputProperty(SourcePropertyName = "Materiale")]
        public string AlCodice
        {
            get { return mAlCodice; }
            set
            {
                if (mAlCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("AlCodice");
                    mAlCodice = value;
                    this.RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }


        #endregion

    }
}
