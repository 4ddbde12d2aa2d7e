/*
 * Handles the consolidation perimeter card, where each company has a TipoAzienda combo and a
 * currency code. OnInit creates the card command. On each data load the Divisa lookup is pointed
 * at the Divise view and value 0 is hidden from TipoAzienda. After an Insert action the entity
 * sets its base currency through SetDivisaBase.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Consolidati;

namespace Pellarex.Consolidati
{
    public class PerimetroConsolidamentoManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public ComboControlDescriptor TipoAzienda { get; protected set; }
        public CodeControlDescriptor Divisa { get; protected set; }

        public PerimetroConsolidamentoManager()
        {
        }

        public PerimetroConsolidamentoEntity Entity { get { return mEntity as PerimetroConsolidamentoEntity; } }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            Divisa.ViewName = "Divise";
            TipoAzienda.HiddenValues.Add(0);
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch(action)
            {
	            case "Insert":
                    Entity.SetDivisaBase();
                    break;
                default:
                    break;
            }

        }
    }
}
