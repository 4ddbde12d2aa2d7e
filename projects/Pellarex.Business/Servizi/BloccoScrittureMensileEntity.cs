/*
 * Holds a year and month pair as a bindable action entity. Each setter raises changing and changed
 * notifications only when the stored value actually differs. Validation adds nothing beyond what
 * the base class does.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    public class BloccoScrittureMensileEntity : AbstractActionViewEntity
    {
        private short mAnno;
        [DataMember()]
        [RequiredAttribute()]
        [ColumnAttribute(Name = "Anno")]
        public short Anno
        {
            get
            {
                return this.mAnno;
            }
            set
            {
                // Equal values return early, so assigning the current year again raises no
                // notifications.
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
       
		private short mMese;
        [DataMember()]
        [RequiredAttribute()]
        [ColumnAttribute(Name = "Mese")]
        public short Mese
        {
            get
            {
                return this.mMese;
            }
            set
            {
                if (this.mMese != value)
                {
                    this.RaiseNotifyPropertyChanging("Mese");
                    this.mMese = value;
                    this.RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

        /// <summary>
        /// This only delegates to the base, so no range rule on Mese or Anno is applied here; a
        /// month of 0 or 13 gets no message from this method.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
