/*
 * On Ok, sends the entity to the server action "Ok". When the reply has no messages, it stores the
 * "RigheResult" list of movement rows as the result. All other actions are ignored and not passed
 * to the base class.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
    public class InserimentoMultiploProdottiMagazzinoManager : InserimentoMultiploProdottiManager
    {
        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                var result = mServerCommand.ExecuteAction(action, Entity);
                if (!result.HasMessages)
                {
                    // When the reply carries messages, Result keeps its previous value.
                    Entity.Result = (List<RigaMovimentoResult>)result.Data["RigheResult"];
                }
            }
        }
    }
}
