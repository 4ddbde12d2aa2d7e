/*
 * Drives a report form on open documents, keeping the anagrafica type (TipoConto) and the register
 * type (TipoRegistroIva) paired: Cliente goes with Vendite and Fornitore with Acquisti. Changing
 * either value routes through OnDataChangedTipoConto, which sets the register, switches the
 * IdAnagrafica lookup view and resets the selected id. On load the form starts on Fornitore with
 * the supplier view editable, and the browse start comes from UIUtility.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class ListaDocumentiIvaPerCassaApertiManager : UIManagerBase
    {
        /// <summary>
        /// This view is used when TipoConto is neither Cliente nor Fornitore, and in that case the
        /// lookup is read-only.
        /// </summary>
        private const string ANAGRAFICHE = "Anagrafiche";
        protected ReportCommand mServerCommand;

        public ListaDocumentiIvaPerCassaApertiEntity Entity => mEntity as ListaDocumentiIvaPerCassaApertiEntity;

        public ListaDocumentiIvaPerCassaApertiManager()
        {
        }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public ComboControlDescriptor TipoAnagrafica { get; protected set; }
        public ComboControlDescriptor TipoRegistroIva { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            TipoRegistroIva.HiddenValues.Add(0);
            TipoAnagrafica.HiddenValues.Add(0);
            // The entity and lookup are set directly to the Fornitore state, without going through
            // OnDataChangedTipoConto.
            Entity.TipoConto = TipoAnagraficaOperativa.Fornitore;
            GestisciIdAnagrafica("AnagraficaFornitori", false);
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "TipoConto":
                    OnDataChangedTipoConto();
                    return;
                case "TipoRegistroIva":
                    OnDataChangedTipoRegistroIva();
                    return;
            }
        }

        private void GestisciIdAnagrafica(string viewName, bool isReadOnly)
        {
            IdAnagrafica.ViewName = viewName;
            IdAnagrafica.IsReadOnly = isReadOnly;
            // The id is reset on every view switch, so an id chosen from another anagrafica list
            // is not kept.
            Entity.IdAnagrafica = 0;
        }

        private void OnDataChangedTipoConto()
        {
            string anagrafica = ANAGRAFICHE;
            var anagraficaReadOnly = true;
            switch (Entity.TipoConto)
            {
                case TipoAnagraficaOperativa.Cliente:
                    anagrafica = "AnagraficaClienti";
                    anagraficaReadOnly = false;
                    // Setting the register here keeps the pairing, for example Cliente gives
                    // Vendite and Fornitore gives Acquisti.
                    Entity.TipoRegistroIva = Pellarex.Enum.TipoRegistro.Vendite;
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    anagrafica = "AnagraficaFornitori";
                    anagraficaReadOnly = false;
                    Entity.TipoRegistroIva = Pellarex.Enum.TipoRegistro.Acquisti;
                    break;
            }
            GestisciIdAnagrafica(anagrafica, anagraficaReadOnly);
        }

        private void OnDataChangedTipoRegistroIva()
        {
            // For example, Acquisti gives Fornitore, then OnDataChangedTipoConto sets the
            // AnagraficaFornitori view and sets Acquisti again. Other register values leave
            // TipoConto unchanged, but the call below still resets IdAnagrafica.
            switch (Entity.TipoRegistroIva)
            {
                case Pellarex.Enum.TipoRegistro.Acquisti:
                    Entity.TipoConto = TipoAnagraficaOperativa.Fornitore;
                    break;
                case Pellarex.Enum.TipoRegistro.Vendite:
                    Entity.TipoConto = TipoAnagraficaOperativa.Cliente;
                    break;
            }
            OnDataChangedTipoConto();
        }
    }
}
