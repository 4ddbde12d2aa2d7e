/*
 * On Ok, sends the entity to the server and, only if the reply has no messages, stores its
 * RigheResult list on the entity; other actions do nothing and the base is never called.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Acquisti
{
	public class InserimentoMultiploProdottiAcquistiManager : InserimentoMultiploProdottiManager
	{
		protected override void OnAction(string action)
		{
			if (action == "Ok")
			{
				var result = mServerCommand.ExecuteAction(action, Entity);
				if (!result.HasMessages)
				{
					Entity.Result = (List<RigaDocumentoAcquistoResult>)result.Data["RigheResult"];
				}
			}
		}
	}
}
