/*
 * Drives the dialog that creates a packing-list parcel. OnInit binds the Articolo lookup to the
 * AnagraficaArticoliColli view and attaches a date-validity filter. Choosing an article fills
 * packaging, volume and weight fields from AlbeTorCommon lookups. Ok numbers the parcel and
 * returns the entity itself as Result. The modal command created in OnInit supplies the AlbeTor
 * argument for those lookups, so OnInit has to run before any Articolo change is handled.
 */
using Pellarex.CRM;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary> classe per la gestione degli ui manager </summary>
    public partial class CreazioneColloPackingListManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; its AlbeTor is passed to both article lookups in OnDataChanged.
        /// </summary>
        protected ModalCommand mServerCommand;

        /// <summary> The entity </summary>
        public new CreazioneColloPackingListEntity Entity
        {
            get { return ((CreazioneColloPackingListEntity)mEntity); }
        }

        /// <summary> Constructor </summary>
        public CreazioneColloPackingListManager() : base()
        {
        }
        /// <summary>
        /// Definizioni di CodeControlDescriptors per progetto Vendite
        /// </summary>
        public CodeControlDescriptor Articolo { get; protected set; }

        /// <summary>
        /// Risorse che non sono collegate ai componenti dell'interfaccia 
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            // Articolo must already be assigned when OnInit runs, since its properties are set
            // here without a null check.
            Articolo.ViewName = "AnagraficaArticoliColli";
            Articolo.BrowserFilter = Articolo_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case ("Ok"):
                    // The parcel number is generated before the entity is handed back, so the
                    // caller receives it already numbered; Cancel returns null instead.
                    Entity.CreaNumeroCollo();
                    Entity.Result = Entity;
                    break;
                case ("Cancel"):
                    Entity.Result = null;
                    break;
                default:
                    break;
            }

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "Articolo")
            {
                var IdentArt = Pellarex.Common.AlbeTorCommon.GetTipologiaConfezioneArticolo(mServerCommand.AlbeTor, Entity.Articolo);
                // When this lookup is invalid, no field is touched and the values from the
                // previously chosen article stay in place.
                if (IdentArt.IsValid)
                {
                    Entity.Volume = IdentArt.Volume;
                    Entity.Descrizione = IdentArt.Descrizione;
                    Entity.CodUnMis = IdentArt.CodUnMis;
                    Entity.AddebitaArticolo = IdentArt.AddebitaArticolo;
                    Entity.TipologiaConfezione = IdentArt.Tipologia;
                    Entity.DatiConfezione = IdentArt.DatiConfezione;
                    // Carico i dati della anagrafica CNF ( Pesi)
                    var pesiConfezione = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.Articolo);
                    // Weights are copied only when this second lookup is valid, independently of
                    // the packaging data set above.
                    if (pesiConfezione.IsValid)
                    {
                        Entity.PesoNetto = pesiConfezione.PesoNetto;
                        Entity.PesoLordo = pesiConfezione.PesoLordo;
                    }
                }
            }
        }

        private void Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            // Without date-validity management no filter is added and every article in the view
            // can be chosen.
            if (Entity.AbilitaGestioneDateValidita == true)
            {
                // The pattern joins the two named parameters below with OR, so an article is
                // listed when its FineValidita is on or after DataRegistrazione or is null; with
                // registration on 10 March, articles ending on 10 March or later and those with no
                // end date are kept.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) ";
                arg.Filters.Add(new Pellarex.EstroAF.DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                // Carichi articoli senza data di fine validità
                arg.Filters.Add(new Pellarex.EstroAF.DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
        }
    }
}
