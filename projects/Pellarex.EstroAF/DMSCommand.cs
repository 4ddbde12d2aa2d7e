using System;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
	public class DMSCommand : ServerCommandBase
	{
		internal DMSCommand(UICommandInvoker invoker)
			: base(invoker)
		{ }

		/// <summary>
		/// Aggiorna lo stato di conservazione dei documenti elencati
		/// </summary>
		/// <param name="idDoc">Chiave del documento di cui riinizializzare lo stato di conservazione</param>
		/// <returns>Numero di documenti aggiornati</returns>
		public String ReadDMSSearchEntityAsync(int idDoc)
		{
			// This sends ResetConservationState for one document id. Convert.ToString turns a null
			// result into an empty string.
			return Convert.ToString(mCommandInvoker.Execute(new UICommand { Key = "ResetConservationState", Params = new Object[] { idDoc } }));
		}
	}
}
