/*
 * Holds the parameters of a late-delivery print on customer orders. It adds a check date, passed
 * to the report as the formula DataCheck, which starts at the application date. Validation rejects
 * a null check date after the inherited article rule has run.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class StampeOrdiniClientiRitardoConsegneEntity : StampeOrdiniClientiEntity
    {
        private DateTime mDataControllo;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DataCheck", IgnoreIfDefault = true)]
        public DateTime DataControllo
        {
            get { return mDataControllo; }
            set
            {
                if (this.mDataControllo!=value)
                {
                    this.RaiseNotifyPropertyChanging("DataControllo");
                    this.mDataControllo = value;
                    this.RaiseNotifyPropertyChanged("DataControllo");
                }
            }
        }
        public StampeOrdiniClientiRitardoConsegneEntity()
            : base()
        {
            // Runs after the base constructor and keeps only the date part of the application
            // date.
            this.DataControllo = UserContext.Current.DataApplicazione.Date;
        }
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // No default is filled in here. A null date only adds an error, bound to
            // DataControllo.
            if (DBHelper.IsNullDate(this.DataControllo))
            {
                messageList.Add(new MessageItem("Inserire una data di controllo valida", -1, "DataControllo", MessageType.Error));
            }
        }
    }
}
