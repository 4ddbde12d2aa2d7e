/*
 * Backs a report form whose OnInit binds the Categoria, SottoClasse and Matricole lookups to their
 * views and filter callbacks. The data hooks keep SottoClasse read-only until a class is set. Any
 * change to one of the four Stampa flags makes the entity recompose its example through
 * ComponiEsempioEtichettaCespiti. The Matricole browser is bounded by the optional
 * DalCespite/AlCespite code range.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class EtichetteCespitiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public EtichetteCespitiReportEntity Entity { get => (EtichetteCespitiReportEntity)mEntity; }

        public EtichetteCespitiReportManager()
        {
        }

        public CodeControlDescriptor SottoClasse { get; protected set; }
        public CodeControlDescriptor Categoria { get; protected set; }
        public CodeControlDescriptor Matricole { get; protected set; }

        /// <summary>
        /// Categoria, SottoClasse and Matricole must be assigned before this runs, as each is
        /// dereferenced here.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            Categoria.ViewName = nameof(ViewNames.CategorieCespiti);
            Categoria.BrowserFilter = Categoria_BrowserFilter;
            SottoClasse.ViewName = nameof(ViewNames.SottoClasseCespiti);
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
            Matricole.ViewName = nameof(ViewNames.MatricoleCespiti);
            Matricole.BrowserFilter = Matricole_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(Entity.Classe):
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                    // A subclass chosen under the old class would not match the new filter, so it
                    // is cleared.
                    Entity.SottoClasse = string.Empty;
                    break;
                case nameof(Entity.StampaCespite):
                case nameof(Entity.StampaMatricola):
                case nameof(Entity.StampaNote):
                case nameof(Entity.StampaUbicazione):
                    // The four flags share one handler, so the example is recomposed after each
                    // single flag change.
                    Entity.ComponiEsempioEtichettaCespiti();
                    break;
                default:
                    break;
            }
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }
        
        private void Categoria_BrowserFilter(BrowserFilterArg arg)
        {
            // Only categories whose TipoCespite equals TipologiaCespite.BeneNellInventario are
            // offered.
            arg.Filters.Add(new DataParameter("TipoCespite", "TipoCespite", null, DataType.Int, Operator.Equal, TipologiaCespite.BeneNellInventario));
        }

        private void Matricole_BrowserFilter(BrowserFilterArg arg)
        {
            // Each bound is added only when filled. With DalCespite "A100" and AlCespite blank,
            // the browser gets CodCespite >= "A100" alone. The distinct parameter names let both
            // bounds target the same CodCespite column.
            if (!string.IsNullOrWhiteSpace(Entity.DalCespite))
            {
                arg.Filters.Add(new DataParameter("CodCespiteDa", "CodCespite", null, DataType.String, Operator.GreatEqual, Entity.DalCespite));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
            {
                arg.Filters.Add(new DataParameter("CodCespiteA", "CodCespite", null, DataType.String, Operator.LessEqual, Entity.AlCespite));
            }
        }

    }
}
