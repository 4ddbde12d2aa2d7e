/*
 * Prepares the filter mask of a VAT register check report. OnInit creates the report command,
 * filters the sectional browser by the entity's year, and hides the register types and the
 * solar-year month that this mask does not offer. OnDataLoaded and each TipoRegistroIva change
 * pick the sectional view that matches the register type. Changing the year or the register type
 * empties the chosen sectional, because it was picked under the old filter.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class ControlloRegistriIvaManager : EstroAF.UIManagerBase
    {
        protected EstroAF.ReportCommand mServerCommand;
        public ControlloRegistriIvaEntity Entity
        {
            get { return (ControlloRegistriIvaEntity)mEntity; }
        }

        #region Controldescriptor

        public CodeControlDescriptor Sezionale { get; protected set; }
        public ComboControlDescriptor TipoRegIva { get; protected set; }
        public ComboControlDescriptor Mese { get; protected set; }
        #endregion
        public override void OnInit()
        {
            // inizializzo il command utilizzato al momento del preview e della stampa
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();
            this.Sezionale.ViewName = "SezionaliIva";
            // The filter reads Entity.Anno when the browser opens, so only sectionals of the
            // selected year are listed.
            this.Sezionale.BrowserFilter = Sezionale_BrowserFilter;

            // The whole solar year is not offered as a month choice here.
            this.Mese.HiddenValues.Add((int)Enum.MeseRegistriIvaEnum.AnnoSolare);

            NascondiValoriTipoRegistro();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Nessuno is also removed from the register type choice.
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.Nessuno);

            ImpostaSezionaleIva();
        }

        private void NascondiValoriTipoRegistro()
        {
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.Autofatture);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.Unico);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.Riepilogativo);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.VentilazioneIVAInCessionedelPeriodo);
            TipoRegIva.HiddenValues.Add((int)Enum.TipoRegistro.VentilazioneInAcquistidelPeriodo);
        }

        void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.Anno));
        }

        private void ImpostaSezionaleIva()
        {
            // The sectional is cleared before the view switches, so a sectional of another
            // register type cannot remain selected.
            Entity.SezionaleIva = string.Empty;

            // Only Acquisti, Vendite and Corrispettivi switch the view; any other type keeps the
            // current view.
            switch (Entity.TipoRegistroIva)
            {
                case Enum.TipoRegistro.Acquisti:
                    Sezionale.ViewName = "SezionaliIvaPassivi";
                    break;
                case Enum.TipoRegistro.Vendite:
                    Sezionale.ViewName = "SezionaliIvaAttivi";
                    break;
                case Enum.TipoRegistro.Corrispettivi:
                    Sezionale.ViewName = "SezionaliIvaCorrispettivi";
                    break;
            }
        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoRegistroIva":
                    ImpostaSezionaleIva();
                    break;

                case "Anno":
                    Entity.SezionaleIva = string.Empty;
                    break;

                case "SezionaleIva":
                    // The description is copied from the browser's last result; a blank sectional
                    // leaves Descrizione as it was.
                    if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                        Entity.Descrizione = Sezionale.LastBrowserResult.Description;
                    break;
            }
        }
    }
}
