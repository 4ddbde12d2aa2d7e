/*
 * Adapts the shared sales document print manager to service interventions. It supplies their
 * numbering table, numbering view and property view, and enables the controls after the base load.
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class FincatoInterventoManager : FincatoDocumentiVenditaManager
    {
        protected override string mTabellaNumerazione => "CRMClassiInterventi";
        protected override string mViewNumerazione => "CodClasseInterventi";
        protected override string mViewProprieta => "ProprietaInterventi";

        public new FincatoInterventoEntity Entity => mEntity as FincatoInterventoEntity;

        public FincatoInterventoManager() : base() { }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            AbilitaControlli();
        }

    }
}
