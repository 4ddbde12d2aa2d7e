/*
 * Drives the input controls of an accounting list report. Each section lookup (Vendite, Acquisti,
 * Corrispettivi and the accounting one) is editable only while its matching flag is set. The
 * Rettifica flag switches the form into an adjustment mode that forces fixed selections, while
 * turning it off restores the entity defaults. OnInit wires the views and filters, and
 * OnDataLoaded applies adjustment mode and control state. OnDataChanged keeps flags, sections,
 * protocol numbers and the Esercizio derived from the start date consistent, recomputing control
 * state through GestisciControlDescriptor after each Rettifica change.
 */
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public class ListaContabileManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public ListaContabileEntity Entity => mEntity as ListaContabileEntity;
        public CodeControlDescriptor SezionaleIvaVendite { get; protected set; }
        public CodeControlDescriptor SezionaleIvaAcquisti { get; protected set; }
        public CodeControlDescriptor SezionaleIvaCorrispettivi { get; protected set; }
        public CodeControlDescriptor SezionaleContabile { get; protected set; }
        public ComboControlDescriptor TipologiaPrimaNota { get; protected set; }
        public ControlDescriptor FlagRettifica { get; protected set; }

        public ListaContabileManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            SezionaleIvaVendite.ViewName = "SezionaliIvaAttivi";
            SezionaleIvaAcquisti.ViewName = "SezionaliIvaPassivi";
            // Corrispettivi uses the general section view, so its filter also restricts
            // TipoRegIva, unlike the Vendite and Acquisti views.
            SezionaleIvaCorrispettivi.ViewName = "SezionaliIva";
            SezionaleContabile.ViewName = "SezionaliContabili";
            SezionaleIvaVendite.BrowserFilter = SezionaleIva_BrowserFilter;
            SezionaleIvaAcquisti.BrowserFilter = SezionaleIva_BrowserFilter;
            SezionaleIvaCorrispettivi.BrowserFilter = SezionaleIvaCorrispettivi_BrowserFilter;
            SezionaleContabile.BrowserFilter = SezionaleContabile_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The adjustment values are forced before GestisciControlDescriptor runs, so the
            // control state is computed from them.
            if (Entity.Rettifica)
                ImpostaCampiRettifica();
            GestisciControlDescriptor();
            // Entries whose CodCausale matches the entity's causale are marked checked. ToList
            // forces the deferred Select to run, because the lambda's side effect is what matters
            // and the list itself is discarded.
            if (!string.IsNullOrEmpty(Entity.CausaleContabile))
                Entity.CausaliContabiliElenco.Where(c => c.CodCausale == Entity.CausaleContabile).Select(c =>
                {
                    c.IsChecked = true;
                    return c;
                }).ToList();
        }

        private void GestisciControlDescriptor()
        {
            // The flag itself stays editable, so adjustment mode can be switched off
            // from this control.
            FlagRettifica.IsReadOnly = false;
            // Each section control is locked while its flag is off.
            SezionaleIvaVendite.IsReadOnly = !Entity.IvaVendite;
            SezionaleIvaAcquisti.IsReadOnly = !Entity.IvaAcquisti;
            SezionaleIvaCorrispettivi.IsReadOnly = !Entity.IvaCorrispettivi;
            SezionaleContabile.IsReadOnly = !Entity.Contabile;
            // This runs on load and on every Rettifica change, so hidden values are cleared before
            // being rebuilt from the current license check.
            TipologiaPrimaNota.HiddenValues.Clear();
            if (!LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                TipologiaPrimaNota.HiddenValues.Add(-1);
                TipologiaPrimaNota.HiddenValues.Add(1);
            }
            // In adjustment mode the tipology is fixed to RateiRisconti by ImpostaCampiRettifica,
            // so the combo is locked.
            TipologiaPrimaNota.IsReadOnly = Entity.Rettifica;
        }

        private void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
        {
            // When the start date's Year is 0, no year filter is added and the lookup browses
            // unfiltered.
            if (Entity.DataRegistrazioneDa.Year != 0)
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazioneDa.Year));
        }

        private void SezionaleIvaCorrispettivi_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.DataRegistrazioneDa.Year != 0)
            {
                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazioneDa.Year));
                arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, TipoRegistro.Corrispettivi));
            }
        }

        private void SezionaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            // Esercizio is set from the start date in OnDataChanged, so this filter follows
            // DataRegistrazioneDa once a valid Esercizio is found.
            if (Entity.Esercizio != 0)
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.Esercizio));
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IvaVendite":
                    if (Entity.IvaVendite)
                        SezionaleIvaVendite.IsReadOnly = false;
                    else
                    {
                        SezionaleIvaVendite.IsReadOnly = true;
                        // Turning a flag off also empties its section, so a locked control holds
                        // no value. The same pattern repeats for the other three flags.
                        Entity.SezionaleIvaVendite = string.Empty;
                    }
                    return;
                case "IvaAcquisti":
                    if (Entity.IvaAcquisti)
                        SezionaleIvaAcquisti.IsReadOnly = false;
                    else
                    {
                        SezionaleIvaAcquisti.IsReadOnly = true;
                        Entity.SezionaleIvaAcquisti = string.Empty;
                    }
                    return;
                case "IvaCorrispettivi":
                    if (Entity.IvaCorrispettivi)
                        SezionaleIvaCorrispettivi.IsReadOnly = false;
                    else
                    {
                        SezionaleIvaCorrispettivi.IsReadOnly = true;
                        Entity.SezionaleIvaCorrispettivi = string.Empty;
                    }
                    return;
                case "Contabile":
                    if (Entity.Contabile)
                        SezionaleContabile.IsReadOnly = false;
                    else
                    {
                        SezionaleContabile.IsReadOnly = true;
                        Entity.SezionaleContabile = string.Empty;
                    }
                    return;
                case "NumeroProtocolloDal":
                    // Values of zero or below become 0, while positive values are kept. For
                    // example, -5 becomes 0 and 12 stays 12.
                    Entity.NumeroProtocolloDa = Entity.NumeroProtocolloDa <= 0 ? 0 : Entity.NumeroProtocolloDa;
                    return;
                case "NumeroProtocolloA":
                    Entity.NumeroProtocolloA = Entity.NumeroProtocolloA <= 0 ? 0 : Entity.NumeroProtocolloA;
                    return;
                case "DataRegistrazioneDa":
                    // Esercizio is updated only when a valid one is found for the date; otherwise
                    // it keeps its previous value.
                    Esercizio esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazioneDa);
                    if (esercizio.IsValid)
                        Entity.Esercizio = esercizio.CodiceEsercizio;
                    return;
                case "Rettifica":
                    OnDataChanged_Rettifica();
                    return;
            }         
        }

        private void OnDataChanged_Rettifica()
        {
            if (Entity.Rettifica)
                ImpostaCampiRettifica();
            else
                Entity.ImpostaDefault();
            // Control state is recomputed after the entity changes in either branch, so locks
            // follow the new flag values.
            GestisciControlDescriptor();
        }

        private void ImpostaCampiRettifica()
        {
            // Adjustment mode turns every Iva selection off and empties its section, keeps only
            // the accounting list, and fixes the prima nota type.
            Entity.IvaVendite = false;
            Entity.SezionaleIvaVendite = string.Empty;
            Entity.IvaAcquisti = false;
            Entity.SezionaleIvaAcquisti = string.Empty;
            Entity.IvaCorrispettivi = false;
            Entity.SezionaleIvaCorrispettivi = string.Empty;
            Entity.Contabile = true;
            Entity.CastellettoIva = false;
            Entity.TipoPrimeNote = TipoPrimaNota.RateiRisconti;
        }
    }
}
