/*
 * Adapts the issued document list report to sales offers, where the counterparty can be either a
 * customer or a lead. The registry view follows the entity's IsLeads flag. That flag is set after
 * load when the chosen id resolves to a valid lead, and the Contact action toggles it. Load also
 * wires the offer class and offer status lookups.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class ElencoOffertaDiVenditaReportManager : ElencoDocumentiEmessiReportManager
    {
        /// <summary>
        /// The base reads this after load, so it reflects IsLeads at that moment. When IsLeads is
        /// false, the base customer view is used.
        /// </summary>
        protected override string mViewAnagrafica
        {
            get
            {
                if (Entity.IsLeads)
                {
                    return "AnagraficaLeads";
                }
                else
                {
                    return base.mViewAnagrafica;
                }
            }
        }

        public new ElencoOffertaDiVenditaReportEntity Entity => (ElencoOffertaDiVenditaReportEntity)mEntity;

        public CodeControlDescriptor ClasseOfferta { get; protected set; }
        public CodeControlDescriptor StatoOfferta { get; protected set; }

        protected override string mViewProprieta => "ProprietaOfferteDiVendita";

        public ElencoOffertaDiVenditaReportManager() : base() { }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ClasseOfferta.ViewName = "CodClasseOfferteVendita";
            StatoOfferta.ViewName = "StatoOfferta";
            StatoOfferta.BrowserStart = StatoOfferta_BrowserStart;

            // An id of 0 means no counterparty, so the server lookup is skipped. An id that is not
            // a valid lead leaves IsLeads and the view unchanged.
            if (Entity.IdAnagrafica != 0)
            {
                AnagraficaLeads leads = AlbeTorCommon.GetAnagraficaLeads(mServerCommand.AlbeTor, Entity.IdAnagrafica);

                if (leads.IsValid)
                {
                    Entity.IsLeads = true;
                    IdAnagrafica.ViewName = "AnagraficaLeads";
                }
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Contact": {CambiaLeadsCliente(); break;}
                default: break;
            }
        }

        protected void CambiaLeadsCliente()
        {
            // The id is cleared first, so an id picked from one registry is not kept after the
            // lookup switches to the other view.
            Entity.IdAnagrafica = 0;
            if (!Entity.IsLeads)
            {
                IdAnagrafica.ViewName = "AnagraficaLeads";
                Entity.IsLeads = true;
            }
            else
            {
                IdAnagrafica.ViewName = "AnagraficaClienti";
                Entity.IsLeads = false;
            }
        }

        void StatoOfferta_BrowserStart(BrowserStartArg arg)
        {
            UIUtility.BrowserStartStatoOfferte(arg);
        }
    }
}
