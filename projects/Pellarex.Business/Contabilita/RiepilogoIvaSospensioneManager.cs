/*
 * Drives the input form of a report on suspended VAT: OnInit creates the report command, sets up
 * the lookups and hides several TipoRegistro values. OnDataLoaded and OnDataChanged keep
 * SplitPayment, Controlli, the collection dates and SezionaleIva consistent. SezionaleIva stays
 * locked until at least one document or registration date is set (AbilitaSezionaleIva), and its
 * lookup takes its year from those same dates.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class RiepilogoIvaSospensioneManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public RiepilogoIvaSospensioneManager() : base() { }

        public RiepilogoIvaSospensioneEntity Entity { get { return mEntity as RiepilogoIvaSospensioneEntity; } }
        public ControlDescriptor Controlli { get; protected set; }
        public ControlDescriptor SplitPayment { get; protected set; }
        public ComboControlDescriptor TipoRegIva { get; protected set; }
        public CodeControlDescriptor CodAttivita { get; protected set; }
        public CodeControlDescriptor SezionaleIva { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ReportCommand>();
            CodAttivita.ViewName = "AttivitaSeparate";
            SezionaleIva.ViewName = "SezionaliIva";
            SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
            NascondiValoriTipoRegistro();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            TipoRegIva.HiddenValues.Add(0);
            // SplitPayment is editable only for the Corrispettivi register; for any other type the
            // flag is forced to false so no hidden selection remains.
            if (Entity.TipoRegistroIva == Pellarex.Enum.TipoRegistro.Corrispettivi)
            {
                SplitPayment.IsReadOnly = false;
            }
            else
            {
                SplitPayment.IsReadOnly = true;
                Entity.VisualizzaSoloSplitPayment = false;
            }
            if (!Entity.GestioneAttivitaSeparate)
            {
                CodAttivita.IsReadOnly = true;
            }
            // Called last so the read-only state of SezionaleIva reflects the dates as loaded.
            AbilitaSezionaleIva();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "SoloFattureDaIncassare":
                    // While only invoices still to be collected are requested, Controlli is
                    // locked, both collection dates are reset to the null date and StampaTotali is
                    // switched off.
                    Controlli.IsReadOnly = Entity.SoloFattureDaIncassare;
                    if (Entity.SoloFattureDaIncassare)
                    {
                        Entity.DataIncassoDa = Entity.DataIncassoA = DBHelper.NullDateValue;
                        Entity.StampaTotali = false;
                    }
                    break;
                case "TipoRegistroIva":
                    if (Entity.TipoRegistroIva == Pellarex.Enum.TipoRegistro.Corrispettivi)
                    {
                        SplitPayment.IsReadOnly = false;
                    }
                    else
                    {
                        SplitPayment.IsReadOnly = true;
                        Entity.VisualizzaSoloSplitPayment = false;
                    }
                    // The register type is part of the SezionaleIva filter, so a previous choice
                    // is emptied.
                    Entity.SezionaleIva = string.Empty;
                    break;
                case "DataIncassoDa":
                case "DataIncassoA":
                    // Setting either collection date resets EscludiIncassiPagamenti to the null
                    // date, so the two filters are not active at the same time.
                    if (!DBHelper.IsNullDate(Entity.DataIncassoDa) || !DBHelper.IsNullDate(Entity.DataIncassoA))
                    {
                        Entity.EscludiIncassiPagamenti = DBHelper.NullDateValue;
                    }
                    Entity.SezionaleIva = string.Empty;
                    break;
                case "DataDocumentoDa":
                    // Each document or registration date change empties SezionaleIva and
                    // re-evaluates whether it is editable, because these dates decide the filter
                    // year.
                    Entity.SezionaleIva = string.Empty;
                    AbilitaSezionaleIva();
                    break;
                case "DataDocumentoA":
                    Entity.SezionaleIva = string.Empty;
                    AbilitaSezionaleIva();
                    break;
                case "DataRegistrazioneDa":
                    Entity.SezionaleIva = string.Empty;
                    AbilitaSezionaleIva();
                    break;
                case "DataRegistrazioneA":
                    Entity.SezionaleIva = string.Empty;
                    AbilitaSezionaleIva();
                    break;
            }
        }

        private void NascondiValoriTipoRegistro()
        {
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.Fatture);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.CorrispettiviPeriodici);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.SchedeCaricoBuoniCarburante);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.SchedeCaricoBuoniAcconto);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.PLafond);
        }

        private void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
        {
            // Zero marks that no year has been found yet; each later check runs only while anno is
            // still 0.
            int anno = 0;
            //verifico che la data documento da o la data documento a o la data registrazione da o la data registrazione a siano state valorizzate
            //prendo l'anno da mostrare sul filtro della sezionale ba prendo nell'ordine:
            //data documento a
            //data documento da
            //data registrazione a
            //data registrazione da
            if (!DBHelper.IsNullDate(Entity.DataDocumentoA)) anno = Entity.DataDocumentoA.Year;                
                    
            // For example, with DataDocumentoA empty and DataDocumentoDa in year Y, anno becomes Y
            // and the registration dates are ignored.
            if (anno == 0)
            {
                if (!DBHelper.IsNullDate(Entity.DataDocumentoDa)) anno = Entity.DataDocumentoDa.Year;                    
            }
            
            if (anno == 0)
            {
                if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA)) anno = Entity.DataRegistrazioneA.Year;                    
            }
            
            if (anno == 0)
            {
                if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa)) anno = Entity.DataRegistrazioneDa.Year;
            }

            if (anno == 0)
            {
                // This fallback is only reached when all four dates are null. While they are,
                // AbilitaSezionaleIva keeps the lookup locked.
                anno = UserContext.Current.DataApplicazione.Year;
            }

            
            arg.Filters.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.Equal, anno));
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGNumerazioniIva", DataType.Int, Operator.Equal, (int)Entity.TipoRegistroIva));
        }
                

        private void AbilitaSezionaleIva()
        {
            // These are the same four dates the browser filter reads, so whenever SezionaleIva is
            // editable, its filter year comes from a form date.
            if (DBHelper.IsNullDate(Entity.DataDocumentoA) && DBHelper.IsNullDate(Entity.DataDocumentoDa) && DBHelper.IsNullDate(Entity.DataRegistrazioneA) && DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
            {
                SezionaleIva.IsReadOnly = true;                
            }
            else
            {
                SezionaleIva.IsReadOnly = false;
            }
        }
    }//end of Task RiepilogoIvaSospensioneManager
}
