/*
 * Backs a report form whose OnInit binds the SottoClasse lookup to the class filter. The data
 * hooks lock SottoClasse while no class is set. They also tie the LimiteCostoStorico control to
 * the CespitiInferiori flag, prefilling the limit when the flag is turned on and zeroing it when
 * it is turned off.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Cespiti
{
    public class PregressoCespitiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public PregressoCespitiReportEntity Entity { get => (PregressoCespitiReportEntity)mEntity; }
        public CodeControlDescriptor SottoClasse { get; protected set; }
        public ControlDescriptor LimiteCostoStorico { get; protected set; }
        public ComboControlDescriptor TipoCespite { get; protected set; }

        public PregressoCespitiReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            SottoClasse.ViewName = nameof(ViewNames.SottoClasseCespiti);
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // On load only the lock states are refreshed from the stored fields. No value,
            // LimiteCostoStorico included, is changed here.
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
            // Editable on load only while CespitiInferiori is set.
            LimiteCostoStorico.IsReadOnly = !Entity.CespitiInferiori;
            TipoCespite.HiddenValues.Add(3); // Nascondo "Cespite in gestione" (Risparmio pluriennale)
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(Entity.Classe):
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                    // The property is spelled Sottoclasse here. Clearing it keeps a subclass of
                    // the old class from staying selected.
                    Entity.Sottoclasse = string.Empty;
                    break;
                case nameof(Entity.CespitiInferiori):
                    if (Entity.CespitiInferiori)
                    {
                        // Switching CespitiInferiori on seeds the limit from
                        // Entity.ImportoAmmtoIntegrale, which the user may then edit.
                        Entity.LimiteCostoStorico = Entity.ImportoAmmtoIntegrale;
                        LimiteCostoStorico.IsReadOnly = false;
                    }
                    else
                    {
                        // Switching it off zeroes the limit and locks the control, so no leftover
                        // value travels with a disabled option.
                        Entity.LimiteCostoStorico = 0;
                        LimiteCostoStorico.IsReadOnly = true;
                    }

                    break;
                default:
                    break;
            }
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }
    }
}
