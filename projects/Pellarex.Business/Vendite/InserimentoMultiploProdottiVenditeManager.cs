using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Gestione della maschera di inserimento multiplo prodotti vendite
    /// </summary>
    public class InserimentoMultiploProdottiVenditeManager : InserimentoMultiploProdottiManager
    {
        /// <summary>
        /// Override sul tipo delle righe result
        /// </summary>
        protected override void OnAction(string action)
        {
            // Only "Ok" is handled here. Every other action does nothing.
            if (action == "Ok")
            {
                var result = mServerCommand.ExecuteAction(action, Entity);
                if (!result.HasMessages)
                {
                    // Set only when the server returned no messages; otherwise Entity.Result keeps
                    // its earlier value.
                    Entity.Result = (List<RigaDocumentoVenditaResult>)result.Data["RigheResult"];
                }
            }
        }
    }
}
