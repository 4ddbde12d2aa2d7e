/*
 * Sets up the report screen for declaration-of-intent usage totals. The counterparty picker's view
 * follows the chosen TipoAnagrafica, and the declaration picker is filtered by the chosen
 * counterparty or, when none is chosen, by that type. Changing the type clears both the
 * counterparty and declaration ids, so no choice from the other list survives.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class ProgressivoUtilizzoDichIntentoManager : UIManagerBase
    {
        protected ReportCommand mServerCommand = null;

        #region Proprieta'
        public ProgressivoUtilizzoDichIntentoEntity Entity { get { return this.mEntity as ProgressivoUtilizzoDichIntentoEntity; } }

        public CodeControlDescriptor Controparte { get; protected set; }

        public CodeControlDescriptor DichiarazioneIntenti { get; protected set; }
        #endregion Proprieta'

        #region Inizializzazione
        public ProgressivoUtilizzoDichIntentoManager()
            : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();

            this.Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.DichiarazioneIntenti.ViewName = "DichiarazioniIntento";
            this.DichiarazioneIntenti.BrowserFilter = this.DichiarazioneIntenti_BrowserFilter;
        }
        #endregion Inizializzazione

        #region IUIManager Implementation
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after loading so the picker matches the type stored in the loaded entity.
            this.ImpostaViewNameControparte();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == "TipoAnagrafica")
            {
                // The ids are reset before the view switches, because a counterparty or
                // declaration chosen under the old type belongs to the other list.
                this.Entity.IdAnagrafica = 0;
                this.Entity.IdDichiarazione = 0;
                this.ImpostaViewNameControparte();
            }
        }
        #endregion IUIManager Implementation

        #region Private
        private void ImpostaViewNameControparte()
        {
            switch (this.Entity.TipoAnagrafica)
            {
                // With no type chosen the picker is read-only, although its view is still set to
                // AnagraficaClienti. A type not listed here leaves the picker unchanged.
                case TipoAnagrafica.Nessuno:
                    this.Controparte.IsReadOnly = true;
                    this.Controparte.ViewName = "AnagraficaClienti";
                    break;
                case TipoAnagrafica.Fornitore:
                    this.Controparte.ViewName = "AnagraficaFornitori";
                    this.Controparte.IsReadOnly = false;
                    break;
                case TipoAnagrafica.Cliente:
                    this.Controparte.ViewName = "AnagraficaClienti";
                    this.Controparte.IsReadOnly = false;
                    break;
            }
        }
        #endregion Private

        #region Browser Filter
        private void DichiarazioneIntenti_BrowserFilter(BrowserFilterArg arg)
        {
            // A chosen counterparty (non-zero id) narrows the declarations to its own. Otherwise
            // they are narrowed by TipoAnagrafica, passed as the enum value to an Int filter.
            if (this.Entity.IdAnagrafica != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, this.Entity.IdAnagrafica));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, this.Entity.TipoAnagrafica));
            }
        }
        #endregion Browser Filter
    }
}
