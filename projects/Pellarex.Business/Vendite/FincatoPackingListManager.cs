/*
 * Adapts the shared sales document print manager to packing lists, whose counterparty can be a
 * customer or a subcontractor. ImpostaESCodeAnagrafica runs after load and after each switch; it
 * points the registry lookup at the matching view and sets its caption. The FornitoreCliente
 * action flips the counterparty type and copies the choice into the operative counterparty type.
 * It does this only when the packing list module is licensed.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class FincatoPackingListManager : FincatoDocumentiVenditaManager
    {
        protected override string mTabellaNumerazione => "STDClassiPackingList";
        protected override string mViewNumerazione => "CodClassePackingList";
        protected override string mViewProprieta => "ProprietaPackingList";

        public new FincatoPackingListEntity Entity => mEntity as FincatoPackingListEntity;

        public FincatoPackingListManager() : base() { }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaESCodeAnagrafica();
            AbilitaControlli();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "FornitoreCliente":
                    {
                        if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
                        {
                            // Only supplier becomes customer. Any other type, customer included,
                            // becomes supplier.
                            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
                            {
                                Entity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
                            }
                            else
                            {
                                Entity.TipologiaAnagrafica = TipoAnagrafica.Fornitore;
                            }
                           
                            // The cast converts by underlying numeric value, so the two enums'
                            // numbering decides the resulting operative type.
                            Entity.TipologiaControparte = (TipoAnagraficaOperativa)Entity.TipologiaAnagrafica;
                            ImpostaESCodeAnagrafica();
                        }
                        break;
                    }
            }
        }

        private string GetViewNameAnagrafica()
        {
            // Any type other than customer uses the subcontractor view, so supplier maps to
            // subcontractors.
            if(Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            {
                return "AnagraficaClienti";
            }
            else
            {
                return "AnagraficaTerzisti";
            }
        }

        private void ImpostaESCodeAnagrafica()
        {
            IdAnagrafica.ViewName = GetViewNameAnagrafica();

            if(Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            {
                // The CTRL-O hint appears for customers only when the module is licensed, because
                // the switch action does nothing otherwise. The subcontractor caption always shows
                // it.
                if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
                {
                    IdAnagrafica.Description = "Cliente (CTRL-O Terzista)";
                }
                else
                {
                    IdAnagrafica.Description = "Cliente";
                }
            }
            else
            {
                IdAnagrafica.Description = "Terzista (CTRL-O Cliente)";
            }
        }
    }
}
