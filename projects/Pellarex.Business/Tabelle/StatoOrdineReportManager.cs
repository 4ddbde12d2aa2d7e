/*
 * Backs a report screen whose StatoOrdine picker depends on the entity's TipoOrdine. After each
 * load and each TipoOrdine change, ImpostaViewNameStatoOrdine locks the picker for Qualifica or
 * points it at the view for the chosen type. A change of TipoOrdine also resets the DalCodice and
 * AlCodice range to 0 before the view is reapplied.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;
    using Pellarex.Common;

    public class StatoOrdineReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The direct cast throws when mEntity is of another type.
        /// </summary>
        public StatoOrdineReportEntity Entity => (StatoOrdineReportEntity)this.mEntity;

        public StatoOrdineReportManager()
        {
        }

        public CodeControlDescriptor StatoOrdine { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.ImpostaViewNameStatoOrdine();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "TipoOrdine")
            {
                // The range is reset because codes picked from the previous view need not exist in
                // the new one; both bounds return to 0.
                this.Entity.DalCodice = 0;
                this.Entity.AlCodice = 0;

                this.ImpostaViewNameStatoOrdine();
            }
        }

        /// <summary>
        /// For Qualifica the picker is read-only and its ViewName is left as it was. Pianificabile
        /// selects StatoOrdinePAS and Accettato selects StatoOrdineATT. Any other value unlocks the
        /// picker but keeps whatever ViewName was set last.
        /// </summary>
        private void ImpostaViewNameStatoOrdine()
        {
            if (this.Entity.TipoOrdine == (short)TipoStatoOrdine.Qualifica)
            {
                this.StatoOrdine.IsReadOnly = true;
            }
            else
            {
                this.StatoOrdine.IsReadOnly = false;

                if (this.Entity.TipoOrdine == (short)TipoStatoOrdine.Pianificabile)
                {
                    this.StatoOrdine.ViewName = "StatoOrdinePAS";
                }

                if (this.Entity.TipoOrdine == (short)TipoStatoOrdine.Accettato)
                {
                    this.StatoOrdine.ViewName = "StatoOrdineATT";
                }
            }
        }
    }
}
