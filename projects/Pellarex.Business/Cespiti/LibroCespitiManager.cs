/*
 * Backs a report form whose OnInit binds the CodCespite lookup and ties the
 * ConservazioneSostitutiva control to the module license. The data hooks lock CodCespite whenever
 * TipoStampa is Sintetica. OnAllowAction makes PreviewNew and Conservation mutually exclusive on
 * Entity.AbilitaConservazioneSostitutiva, and OnBeforeAction locks the conservation control before
 * PreviewNew.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    public class LibroCespitiManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public LibroCespitiEntity Entity { get => (LibroCespitiEntity)mEntity; }

        public LibroCespitiManager()
        {
        }

        public RadiolistControlDescriptor TipoFiscalita { get; protected set; }
        public CodeControlDescriptor CodCespite { get; protected set; }
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            CodCespite.ViewName = nameof(ViewNames.CespitiInAmm);
            CodCespite.BrowserFilter = CodCespite_BrowserFilter;
            // The control is editable only when LicenseHelper reports the ConservazioneSostitutiva
            // module as enabled.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Clearing first keeps repeated loads from piling up entries, so value 0 is hidden
            // exactly once.
            TipoFiscalita.HiddenValues.Clear();
            TipoFiscalita.HiddenValues.Add(0);
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                CodCespite.IsReadOnly = true;
            }
            else
            {
                CodCespite.IsReadOnly = false;
            }
        }

        private void CodCespite_BrowserFilter(BrowserFilterArg arg)
        {
            // Without a category the asset browser gets no category filter; with one it lists only
            // assets of that CodCategoria.
            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                arg.Filters.Add(new DataParameter("CodCategoria", "CodCategoria", null, DataType.String, Operator.Equal, Entity.Categoria));
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == nameof(Entity.TipoStampa))
            {
                if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                {
                    CodCespite.IsReadOnly = true;
                    // Switching to Sintetica also empties CodCespite, so a locked field cannot
                    // carry a stale asset code into the report.
                    Entity.CodCespite = string.Empty;
                }
                else
                {
                    CodCespite.IsReadOnly = false;
                }
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "PreviewNew")
            {
                // Both branches return the base result; the only extra step is locking the
                // conservation control for PreviewNew.
                ConservazioneSostitutiva.IsReadOnly = true;
                return base.OnBeforeAction(action);
            }
            else
            {
                return base.OnBeforeAction(action);
            }
        }
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // Exactly one of the two actions is allowed at a time. With
                // AbilitaConservazioneSostitutiva true only Conservation is allowed, otherwise
                // only PreviewNew.
                case "PreviewNew": return !Entity.AbilitaConservazioneSostitutiva;
                case "Conservation": return Entity.AbilitaConservazioneSostitutiva;
                default: return base.OnAllowAction(action);
            }
        }

    }
}
