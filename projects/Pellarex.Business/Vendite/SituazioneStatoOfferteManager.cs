/*
 * Specialises the offer-status situation screen for sales offers, pointing the class and status
 * lookups at sales views and switching the counterpart lookup between leads and customers. The
 * Contact action flips the Leads flag, clears the chosen counterpart and re-points the lookup;
 * loading applies the same choice from the loaded flag.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex;
using Pellarex.Common;
using Pellarex.CRM;

using Pellarex.Operativi;

namespace Pellarex.Vendite
{
	public class SituazioneStatoOfferteManager : SituazioneStatoOfferteOperativiManager
	{
	
        public SituazioneStatoOfferteManager()
        {
        }

        public SituazioneStatoOfferteEntity Entity
        {
            get
            {
                return mEntity as SituazioneStatoOfferteEntity;
            }
        }

        public override void OnInit()
        {

            base.OnInit();
            ClasseOfferta.ViewName = ViewNames.CodClasseOfferteVendita;
            StatoOfferta.ViewName = ViewNames.StatoOfferta;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Contact")
            {
                if (Entity.Leads)
                { Entity.Leads = false; }
                else { Entity.Leads = true; }
                
                // Clearing IdAnagrafica drops an identifier from the registry just left; for
                // example, Leads going from false to true swaps customers for leads with no
                // counterpart selected.
                Entity.IdAnagrafica = 0;
                ImpostaEsCodeAnagrafica();
            }

        }

        protected override void OnDataLoaded()
        {
            ImpostaEsCodeAnagrafica();

        }

        private void ImpostaEsCodeAnagrafica()
        {
            if(Entity.Leads)
            { Anagrafica.ViewName = ViewNames.AnagraficaLeads; }
            else { Anagrafica.ViewName = ViewNames.AnagraficaClienti; }
        }
    }

}
