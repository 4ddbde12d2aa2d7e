/*
 * Specialises the explosion screen for kits. Init sets the finished-product lookup to the
 * "AnagraficaKit" view, and loading warns when the document is a DDT. "Refresh" sends the current
 * entity to the server-side "EsplosioneDistintaBaseKit" action.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    public class EsplosioneDistintaBaseKitManager : EsplosioneDistintaBaseManagerBase
    {
        #region Properties
        public EsplosioneDistintaBaseKitEntity Entity
        {
            get
            {
                return (EsplosioneDistintaBaseKitEntity)mEntity;
            }
        }
        #endregion

        #region Constructor
        public EsplosioneDistintaBaseKitManager()
        {

        }
        #endregion

        #region Overrides
        public override void OnInit()
        {
            base.OnInit();
            // Assigned after base.OnInit so it overrides any view set by the base chain.
            ProdottoFinito.ViewName = "AnagraficaKit";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Shown after the base load completes; it is a warning only and neither stops loading
            // nor alters the entity.
            if (Entity.TipoDocumento == TipologiaDocumento.DDT)
            {
                MessageList msgs = new MessageList();
                msgs.Add(new MessageItem("L'Esplosione del Kit su questo documento non è conforme alla gestione del Kit, il Kit deve essere esploso sui DDT", -1, MessageType.Warning));
                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione!", -1), msgs);
            }
        }
		protected override void OnAction(string action)
		{
			base.OnAction(action);
            switch (action)
            {
                case "Refresh":
                    // base.OnAction runs first; the server action then receives the entity in the
                    // state the base handling left it.
                    mServerCommand.ExecuteAction("EsplosioneDistintaBaseKit", Entity);
                    break;
            }
        }

		#endregion
	}

}
