/*
 * Balance-sheet entity whose constructor fixes TipoBilancioConsolidato to NotaIntegrativa and
 * which adds a required Periodo that notifies only on a real change.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class BilancioNotaIntegrativaEntity : BilancioEntity
    {

        public BilancioNotaIntegrativaEntity()
        {
            // Runs only for instances built with new; DataContractSerializer does not run
            // constructors, so a deserialized instance does not pass through this line.
            this.TipoBilancioConsolidato = Pellarex.Enum.TipologiaBilancioConsolidato.NotaIntegrativa;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        private string mPeriodo;

        [DataMember]
        [Required]
        public string Periodo
        {
            get => mPeriodo;

            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
    }
}
