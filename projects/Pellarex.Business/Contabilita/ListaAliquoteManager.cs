/*
 * Drives the input controls of a report form on aliquote, with a Sezionale lookup whose view
 * follows TipoRegistroIva and is filtered by the year of the date range. The Sezionale and
 * CodAttivita controls exclude each other: a filled activity code locks the section, and clearing
 * the section may unlock the activity code. OnInit sets the views and filter, OnDataLoaded applies
 * the register-based view, and OnDataChanged reacts to register, activity and section edits.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class ListaAliquoteManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public ListaAliquoteManager()
        {
        }

        public ListaAliquoteEntity Entity => mEntity as ListaAliquoteEntity;
        public CodeControlDescriptor Sezionale { get; protected set; }
        public CodeControlDescriptor CodiceIva { get; protected set; }
        public ComboControlDescriptor TipoRegIva { get; protected set; }
        public CodeControlDescriptor CodAttivita { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            Sezionale.ViewName = "SezionaliIva";
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            CodiceIva.ViewName = "AliquoteIva";
            CodAttivita.ViewName = "AttivitaSeparate";
            NascondiValoriTipoRegistro();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            TipoRegIva.HiddenValues.Add(0);
            // ImpostaSezionaleIva also empties Entity.SezionaleIva, so any section value present
            // at load is cleared here.
            ImpostaSezionaleIva();
            if (!Entity.GestioneAttivitaSeparate)
                CodAttivita.IsReadOnly = true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoRegistroIva":
                    ImpostaSezionaleIva();
                    return;
                case "CodAttivita":
                    // Any non-empty activity code locks Sezionale, and an empty one unlocks it.
                    if (string.IsNullOrEmpty(Entity.CodAttivita))
                        Sezionale.IsReadOnly = false;
                    else
                        Sezionale.IsReadOnly = true;
                    return;
                case "SezionaleIva":
                    // When the section is emptied, CodAttivita becomes editable only if separate
                    // activities are managed. A non-empty section leaves CodAttivita unchanged.
                    if (string.IsNullOrEmpty(Entity.SezionaleIva))
                    {
                        if (Entity.GestioneAttivitaSeparate)
                            CodAttivita.IsReadOnly = false;
                        else
                            CodAttivita.IsReadOnly = true;
                    }
                    return;
            }
        }

        private void NascondiValoriTipoRegistro()
        {
            TipoRegIva.HiddenValues.Add(4);
            TipoRegIva.HiddenValues.Add(5);
            TipoRegIva.HiddenValues.Add(6);
            TipoRegIva.HiddenValues.Add(7);
            TipoRegIva.HiddenValues.Add(8);
        }

        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // The year comes from DataDa and falls back to DataA when DataDa is a null date. For
            // example, with DataDa null and DataA of 31 March 2024, the filter is Anno = 2024.
            if (!DBHelper.IsNullDate(Entity.DataDa))
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataDa.Year));
            else
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataA.Year));
        }

        private void ImpostaSezionaleIva()
        {
            // The section is cleared before the view changes, so a code picked from the previous
            // view is not kept.
            Entity.SezionaleIva = string.Empty;
            // Register values other than these three leave ViewName unchanged. That is
            // "SezionaliIva" from OnInit, or the last view set here.
            switch (Entity.TipoRegistroIva)
            {
                case TipoRegistro.Acquisti:
                    Sezionale.ViewName = "SezionaliIvaPassivi";
                    break;
                case TipoRegistro.Vendite:
                    Sezionale.ViewName = "SezionaliIvaAttivi";
                    break;
                case TipoRegistro.Corrispettivi:
                    Sezionale.ViewName = "SezionaliIvaCorrispettivi";
                    break;
            }
        }
    }
}
