using Pellarex.EstroAF;

namespace Pellarex.Servizi {
	///<summary>
	/// Implementazione di <see cref="Pellarex.EstroAF.IWSCustomEngine"/>
	/// L'azione richiesta viene eseguita dalla DataLayer ConnettoreFluidaDataLayer e il risultato viene reso in JSON.
	///</summary>
	public class ConnettoreFluida:Pellarex.EstroAF.Engines.CommonBusinessBase, Pellarex.EstroAF.IWSCustomEngine {
		protected ConnettoreFluida():base("ConnettoreFluida") { }
		public WSResult ExecuteAction(DataParameters parameters) {
			// Parameters go unchanged to ConnettoreFluidaDataLayer on every call, and its whole
			// result is returned serialized as JSON.
			return new WSResult(JsonHelper.Serialize(CreateDataLayer<ConnettoreFluidaDataLayer>("ConnettoreFluidaDataLayer").ExecuteAction(parameters), null));
		}
	}
}
