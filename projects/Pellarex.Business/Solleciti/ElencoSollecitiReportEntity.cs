/*
 * Describes the reminder-list print. It fixes TipoStampa to ElencoSolleciti and adds a Dettagliata
 * flag that picks between a detailed and a plain report source.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ElencoSollecitiReportEntity : StampeSollecitiReportEntity
    {
        private bool mDettagliata;
        #region IValidable
        protected override void OnIsValid(MessageList messageList)
        {
        }

        protected override void FetchReportSource(string propertyName)
        {
            base.FetchReportSource(propertyName);
            // This runs after the base call, so for this property its choice of SelectedItem
            // replaces any choice the base made. The literal must equal the name the Dettagliata
            // setter passes to its notifications.
            if (propertyName == "Dettagliata")
            {
                if (Dettagliata)
                    ReportSources.SelectedItem = ReportSources["ElencoSollecitiDettagliato"];
                else
                    ReportSources.SelectedItem = ReportSources["ElencoSolleciti"];
            }
        }

        #endregion

        public override TipoStampaSolleciti TipoStampa => TipoStampaSolleciti.ElencoSolleciti;
        
        [DataMember]
        public bool Dettagliata
        {
            get { return this.mDettagliata; }
            set
            {
                if (mDettagliata == value) return;
                this.RaiseNotifyPropertyChanging("Dettagliata");
                this.mDettagliata = value;
                this.RaiseNotifyPropertyChanged("Dettagliata");
            }
        }
    }
}
