/*
 * Backs a report form whose OnInit binds the SottoClasse and Matricole lookups. OnDataLoaded and
 * OnDataChanged keep SottoClasse locked while no class is set. They also keep the Riepilogo
 * control locked while StampaRiepilogo is off, and switching that flag off clears the four Totali
 * flags. The Matricole browser is limited by the optional DalCodice/AlCodice range.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class InventarioCespitiManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public InventarioCespitiEntity Entity { get => (InventarioCespitiEntity)mEntity; }

        public InventarioCespitiManager()
        {
        }

        public CodeControlDescriptor SottoClasse { get; protected set; }
        public ControlDescriptor Riepilogo { get; protected set; }
        public CodeControlDescriptor Matricole { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            SottoClasse.ViewName = nameof(ViewNames.SottoClasseCespiti);
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
            Matricole.ViewName = nameof(ViewNames.MatricoleCespiti);
            Matricole.BrowserFilter = Matricole_BrowserFilter;
        }
    
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
            // On load only the lock state follows StampaRiepilogo; any Totali flags already stored
            // are left as loaded.
            Riepilogo.IsReadOnly = !Entity.StampaRiepilogo;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(Entity.Classe):
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                    // The subclass property here is spelled Sottoclasse. It is cleared so that no
                    // subclass of the previous class stays selected.
                    Entity.Sottoclasse = string.Empty;
                    break;
                case nameof(Entity.StampaRiepilogo):
                    if (Entity.StampaRiepilogo)
                    {
                        Riepilogo.IsReadOnly = false;
                    }
                    else
                    {
                        Riepilogo.IsReadOnly = true;
                        // All four totals are reset so none stays true behind a read-only control.
                        Entity.TotaliCategoria = false;
                        Entity.TotaliCespite = false;
                        Entity.TotaliClasse = false;
                        Entity.TotaliSottoClasse = false;
                    }
                    break;
            }
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        private void Matricole_BrowserFilter(BrowserFilterArg arg)
        {
            // The bounds are independent. Only DalCodice "C10" filled yields CodCespite >= "C10";
            // both filled yield an inclusive range; neither leaves the browser without a code
            // filter.
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                arg.Filters.Add(new DataParameter("CodCespiteDa", "CodCespite", null, DataType.String, Operator.GreatEqual, Entity.DalCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                arg.Filters.Add(new DataParameter("CodCespiteA", "CodCespite", null, DataType.String, Operator.LessEqual, Entity.AlCodice));
            }
        }

    }
}
