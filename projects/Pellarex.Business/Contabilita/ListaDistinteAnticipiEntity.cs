/*
 * Selects the report layout for a list of advance slips from one serializable flag:
 * FetchReportSource sets ReportSources.SelectedItem to the entry named
 * ListaDistinteAnticipiEstinte when StampaEstinzioni is true and to ListaDistinteAnticipi
 * otherwise.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita {
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ListaDistinteAnticipiEntity : DistinteAnticipiReportBaseEntity {
        public ListaDistinteAnticipiEntity() {
        }

        bool mStampaEstinzioni;
        [DataMember]
        public bool StampaEstinzioni {
            get {
                return mStampaEstinzioni;
            }
            set {
                // Events are raised only when the value actually changes, so assigning the same
                // flag again notifies nothing.
                if (!(mStampaEstinzioni == value)) {
                    RaiseNotifyPropertyChanging(() => this.StampaEstinzioni);
                    mStampaEstinzioni = value;
                    RaiseNotifyPropertyChanged(() => this.StampaEstinzioni);
                }
            }
        }

        protected override void FetchReportSource(string propertyName) {
            if (StampaEstinzioni) {
                ReportSources.SelectedItem = ReportSources[@"ListaDistinteAnticipiEstinte"];
            } else {
                ReportSources.SelectedItem = ReportSources[@"ListaDistinteAnticipi"];
            }
        }
    }
}
