using Pellarex.EstroAF;

namespace Pellarex.Servizi {
	///<summary>
	/// Implementazione di <see cref="Pellarex.EstroAF.IWSCustomEngine"/>
	/// L'azione richiesta viene eseguita dalla DataLayer ConnettoreTilbyDataLayer e il risultato viene reso in JSON.
	///</summary>
	public class ConnettoreTilby:Pellarex.EstroAF.Engines.CommonBusinessBase, Pellarex.EstroAF.IWSCustomEngine {
		protected ConnettoreTilby():base("ConnettoreTilby") { }
		public WSResult ExecuteAction(DataParameters parameters) {
			// Parameters go unchanged to ConnettoreTilbyDataLayer on every call, and its whole
			// result is returned serialized as JSON.
			return new WSResult(JsonHelper.Serialize(CreateDataLayer<ConnettoreTilbyDataLayer>("ConnettoreTilbyDataLayer").ExecuteAction(parameters), null));
		}
	}
}
