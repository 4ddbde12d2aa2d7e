/*
 * Report manager built on RubricheReportManager that binds the inherited lookups to the
 * AnagraficaClienti and CategorieClienti views. It keeps NoDestinatarioNoPEC in step with
 * RubricaSintetica, both after load and whenever RubricaSintetica changes.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class RubricaClientiReportManager : RubricheReportManager
    {
        protected ReportCommand mServerCommand;

        public RubricaClientiReportEntity Entity { get => (RubricaClientiReportEntity)mEntity; }

        public RubricaClientiReportManager()
        {
        }

        #region CodeControlDescriptor

        public ControlDescriptor NoDestinatarioNoPEC { get; protected set; }

        #endregion


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            // These descriptors are inherited, so only their view names are set here.
            IdAnagrafica.ViewName = "AnagraficaClienti";
            CategorieControparte.ViewName = "CategorieClienti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaCheckNoDestinatarioNoPEC();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "RubricaSintetica")
            {
                ImpostaCheckNoDestinatarioNoPEC();
            }
        }


        private void ImpostaCheckNoDestinatarioNoPEC()
        {
            // Example: ticking RubricaSintetica locks the control and forces NoDatiFatturazioneEl
            // to false; unticking unlocks it but leaves the value false until the user changes it.
            NoDestinatarioNoPEC.IsReadOnly = ((RubricheReportEntity)mEntity).RubricaSintetica;

            if (((RubricheReportEntity)mEntity).RubricaSintetica)
            {
                ((RubricaClientiReportEntity)Entity).NoDatiFatturazioneEl = false;
            }
        }
    }
}
