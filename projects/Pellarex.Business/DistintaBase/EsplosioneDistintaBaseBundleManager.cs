/*
 * Specialises the explosion screen for bundles. Init points the finished-product lookup at the
 * "AnagraficaBundle" view, and loading shows a warning whenever the document type is DDT.
 * "Refresh" sends the current entity to the server-side "EsplosioneDistintaBaseBundle" action.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    public class EsplosioneDistintaBaseBundleManager : EsplosioneDistintaBaseManagerBase
    {
        #region Properties
        public EsplosioneDistintaBaseBundleEntity Entity
        {
            get
            {
                return (EsplosioneDistintaBaseBundleEntity)mEntity;
            }
        }
        #endregion

        #region Constructor
        public EsplosioneDistintaBaseBundleManager()
        {

        }
        #endregion

        #region Overrides
        public override void OnInit()
        {
            base.OnInit();
            // Set after base.OnInit so this view replaces any view the base chain assigned.
            ProdottoFinito.ViewName = "AnagraficaBundle";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The warning only informs: loading is not stopped and the entity is left unchanged.
            if (Entity.TipoDocumento == TipologiaDocumento.DDT)
            {
                MessageList msgs = new MessageList();
                msgs.Add(new MessageItem("L'Esplosione del Bundle su questo documento non è conforme alla gestione del Bundle, il Bundle deve essere esploso sui DDT", -1, MessageType.Warning));
                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione!", -1), msgs);
            }
        }
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "Refresh":
                    // Runs after base.OnAction through the inherited mServerCommand, so the server
                    // receives the entity as the base handling left it.
                    mServerCommand.ExecuteAction("EsplosioneDistintaBaseBundle", Entity);
                    break;
            }
        }

        #endregion
    }

}
