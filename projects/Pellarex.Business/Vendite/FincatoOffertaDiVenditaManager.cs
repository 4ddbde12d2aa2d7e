/*
 * Configures the sales offer filter, whose party can be a lead or a customer. The numbering and
 * property views are fixed to offer names, while the party view follows TipologiaAnagrafica. The
 * "Contact" action flips the party type between lead and customer and clears the chosen party.
 */
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;


namespace Pellarex.Vendite
{
    /// <summary>
    /// Manager dell Offerta di Vendita
    /// </summary>
    public class FincatoOffertaDiVenditaManager : FincatoDocumentiVenditaManager
    {
        #region Variabili di classe

        protected override String mViewAnagrafica
        {
            get
            {
                // Reads the entity, so an offer entity must be attached before this view name is
                // requested.
                if (Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                {
                    return "AnagraficaLeads";
                }
                else
                {
                    return base.mViewAnagrafica;
                }
            }
        }
        protected override String mTabellaNumerazione
        {
            get
            {
                return "STDClassiOfferte";
            }
        }

        protected override String mViewNumerazione
        {
            get
            {
                return "CodClasseOfferteVendita";
            }
        }

        protected override String mViewProprieta
        {
            get
            {
                return "ProprietaOfferteDiVendita";
            }
        }

        #endregion

        protected override void OnDataLoaded()
        {

            base.OnDataLoaded();

            // Switched only when a party is already set; with IdAnagrafica 0 the picker keeps the
            // base view.
            if ((Entity.IdAnagrafica != 0)
                && (Entity.TipologiaAnagrafica == TipoAnagrafica.Lead))
            {
                IdAnagrafica.ViewName = "AnagraficaLeads";
            }

            AbilitaControlli();
        }


        #region Proprietà

        /// <summary>
        /// Recuper l'Entity come tipologia corretta
        /// </summary>
        public FincatoOffertaDiVenditaEntity Entity
        {
            get { return (mEntity as FincatoOffertaDiVenditaEntity); }
        }

        #endregion

        #region Costruttori

        /// <summary>
        /// Crea il manager delle offerta di vendita
        /// </summary>
        public FincatoOffertaDiVenditaManager()
        {

        }

        #endregion

        #region Metodi


        protected void CambiaLeadsCliente()
        {
            // For any other TipoDocumento the action changes nothing.
            if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
            {

                // Cleared first because the picker is about to show the other party list.
                Entity.IdAnagrafica = 0;
                // Example: a customer offer becomes Lead with the lead view; a second Contact
                // returns it to Cliente with the customer view.
                if (Entity.TipologiaAnagrafica != TipoAnagrafica.Lead)
                {
                    IdAnagrafica.ViewName = "AnagraficaLeads";
                    Entity.TipologiaAnagrafica = TipoAnagrafica.Lead;
                }
                else
                {
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    Entity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
                }
            }

        }



        protected override void OnAction(string action)
        {

            base.OnAction(action);

            // base.OnAction runs first, so the toggle follows any base handling of the same
            // action.
            if (action == "Contact")
            {
                CambiaLeadsCliente();

            }

        }

        #endregion
    }
}
