/*
 * Backs a report form whose OnInit binds only the SottoClasse lookup. IdAnagrafica gets its view
 * from ImpostaViewNameControparte, which is rerun on load and whenever TipoAnagrafica changes. The
 * data hooks lock SottoClasse while no class is set and lock IdAnagrafica while TipoAnagrafica is
 * Nessuna.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class ListaMovimentiCespitiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public ListaMovimentiCespitiReportEntity Entity { get => (ListaMovimentiCespitiReportEntity)mEntity; }

        public ListaMovimentiCespitiReportManager()
        {
        }

        public CodeControlDescriptor SottoClasse { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            SottoClasse.ViewName = nameof(ViewNames.SottoClasseCespiti);
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);

            // OnDataLoaded does not reset IdAnagrafica, so a stored id is kept and only the lock
            // and the view are refreshed.
            IdAnagrafica.IsReadOnly = Entity.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna;

            ImpostaViewNameControparte();

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(Entity.Classe):
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                    Entity.SottoClasse = string.Empty;
                    break;
                case nameof(Entity.TipoAnagrafica):
                    if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
                    {
                        IdAnagrafica.IsReadOnly = true;
                    }
                    else
                    {
                        IdAnagrafica.IsReadOnly = false;
                    }

                    // The id is reset on every TipoAnagrafica change, including a switch between
                    // Cliente and Fornitore, because an id chosen in one view would otherwise be
                    // looked up in the other.
                    Entity.IdAnagrafica = 0;
                    ImpostaViewNameControparte();
                    break;
                default:
                    break;
            }
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        /// <summary>
        /// Chooses the browser view for IdAnagrafica from TipoAnagrafica. Fornitore maps to
        /// AnagraficaFornitori, while Cliente and every other value, Nessuna included, map to
        /// AnagraficaClienti.
        /// </summary>
        private void ImpostaViewNameControparte()
        {
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagraficaOperativa.Cliente:
                    IdAnagrafica.ViewName = nameof(ViewNames.AnagraficaClienti);
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    IdAnagrafica.ViewName = nameof(ViewNames.AnagraficaFornitori);
                    break;
                default:
                    IdAnagrafica.ViewName = nameof(ViewNames.AnagraficaClienti);
                    break;
            }
        }
    }
}
