using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Wizard for turning supplier offer requests into supplier orders. The steps run on the
    /// server through the wizard command (TrasformazioneRichiesteOfferteEngine); the counterpart
    /// lookup lists suppliers, and only criteria that produce a supplier order are offered.
    /// </summary>
    public class TrasformazioneRichiesteOfferteManager : DocumentMorphingManager
    {
        public new TrasformazioneRichiesteOfferteEntity Entity
        {
            get { return mEntity as TrasformazioneRichiesteOfferteEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<WizardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            IdAnagrafica.ViewName = "AnagraficaFornitori";
        }

        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);
            arg.Filters.ForceWherePattern = "(DocumentoOrigine AND OrdineFornitore)";
            arg.Filters.Add(new DataParameter("OrdineFornitore", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, (int)TipologiaDocumento.OrdineAFornitore));
        }
    }
}
