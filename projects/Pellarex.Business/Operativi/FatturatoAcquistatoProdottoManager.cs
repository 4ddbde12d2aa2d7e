/*
 * Product-level version of the turnover report. OnInit attaches start routines to the
 * product-classification browsers: family, class, nature, brand and model. The four item-type
 * checkboxes decide which view the Articoli browser uses. That view is chosen on load and again
 * whenever one of the four checkboxes changes. The two ordering flags are kept as opposites, so
 * exactly one of them is set after either one changes.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    public class FatturatoAcquistatoProdottoManager : FatturatoAcquistatoManager
    {
       

        public FatturatoAcquistatoProdottoEntity Entity { get { return mEntity as FatturatoAcquistatoProdottoEntity; } }

        public FatturatoAcquistatoProdottoManager()
        {
        }

        public CodeControlDescriptor Articoli { get; protected set; }
        

        public override void OnInit()
        {
            base.OnInit();
            bw = CreateCommand<ReportCommand>();
            Famiglia.BrowserStart = UIUtility.BrowserStartFamiglia;
            Classe.BrowserStart = UIUtility.BrowserStartClasse;
            Natura.BrowserStart = UIUtility.BrowserStartNatura;
            Marca.BrowserStart = UIUtility.BrowserStartMarca;
            Modello.BrowserStart = UIUtility.BrowserStartModello;

           
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaVistaArticoli();
            

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {

                case "OrdinatoPerProdotto":
                    // This keeps the two flags complementary. Checking OrdinatoPerProdotto clears
                    // OrdinatoPerFatturato, and unchecking it sets OrdinatoPerFatturato. This
                    // differs from the counterparty report, where unchecking can leave both flags
                    // false.
                    if (Entity.OrdinatoPerProdotto)
                    {
                        Entity.OrdinatoPerFatturato = false;
                    }
                    else
                    {
                        Entity.OrdinatoPerFatturato = true;
                    }
                    break;

                case "OrdinatoPerFatturato":
                    if (Entity.OrdinatoPerFatturato)
                    {
                        Entity.OrdinatoPerProdotto = false;
                    }
                    else
                    {
                        Entity.OrdinatoPerProdotto = true;
                    }
                    break;

                // The four item-type flags share one handler, because the view depends on all of
                // them together.
                case "TipoArticoloArticolo":
                case "TipoArticoloOmaggio":
                case "TipoArticoloServizio":
                case "TipoArticoloLavorazione":

                    ImpostaVistaArticoli();
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Chooses the Articoli browser view from the four type flags. Articolo and Omaggio count
        /// as one condition, so either one is enough. The seven condition pairs exclude each other,
        /// so at most one assignment runs. Example: Articolo=false, Omaggio=true, Servizio=true,
        /// Lavorazione=false matches the second block and gives "AnagraficaArticoliServizi". If all
        /// four flags are false, no block matches and the previous ViewName stays.
        /// </summary>
        public void ImpostaVistaArticoli()
        {

            if(Entity.TipoArticoloArticolo || Entity.TipoArticoloOmaggio)
            {
               if(Entity.TipoArticoloServizio && Entity.TipoArticoloLavorazione)
                {
                    Articoli.ViewName = "AnagraficaArticoliServiziLav";
                }

            }

            if (Entity.TipoArticoloArticolo || Entity.TipoArticoloOmaggio)
            {
                if (Entity.TipoArticoloServizio && !Entity.TipoArticoloLavorazione)
                {
                    Articoli.ViewName = "AnagraficaArticoliServizi";
                }

            }

            if (Entity.TipoArticoloArticolo || Entity.TipoArticoloOmaggio)
            {
                if (!Entity.TipoArticoloServizio && Entity.TipoArticoloLavorazione)
                {
                    Articoli.ViewName = "AnagraficaArticoliLavorazioni";
                }

            }

            if (Entity.TipoArticoloArticolo || Entity.TipoArticoloOmaggio)
            {
                if (!Entity.TipoArticoloServizio && !Entity.TipoArticoloLavorazione)
                {
                    Articoli.ViewName = "AnagraficaArticoli";
                }

            }

            // From here on, neither Articolo nor Omaggio is set, so only service and processing
            // views remain. Each view name here lacks the "Articoli" part.
            if (!Entity.TipoArticoloArticolo && !Entity.TipoArticoloOmaggio)
            {
                if (Entity.TipoArticoloServizio && !Entity.TipoArticoloLavorazione)
                {
                    Articoli.ViewName = "AnagraficaServizi";
                }

            }

            if (!Entity.TipoArticoloArticolo && !Entity.TipoArticoloOmaggio)
            {
                if (Entity.TipoArticoloServizio && Entity.TipoArticoloLavorazione)
                {
                    Articoli.ViewName = "AnagraficaServiziLavorazioni";
                }

            }

            // When only Lavorazione is set, the view is "AnagraficaFasi" and not a Lavorazioni
            // variant.
            if (!Entity.TipoArticoloArticolo && !Entity.TipoArticoloOmaggio)
            {
                if (!Entity.TipoArticoloServizio && Entity.TipoArticoloLavorazione)
                {
                    Articoli.ViewName = "AnagraficaFasi";
                }

            }

        }

    }

   
}
