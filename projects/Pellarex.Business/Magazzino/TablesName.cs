namespace Pellarex.Magazzino
{
	/// <summary>
	/// Nomi delle tabelle usate nei filtri dei report e dei browser di magazzino e dei documenti.
	/// </summary>
	public static class TablesName
	{
		public const string MAGAnagraficaArticoli = "MAGAnagraficaArticoli";

		public const string MAGMagazzini = "MAGMagazzini";

		public const string MAGMarche = "MAGMarche";

		public const string MAGModelli = "MAGModelli";

		public const string MAGMovTeste = "MAGMovTeste";

		public const string MAGNaturaArticoli = "MAGNaturaArticoli";

		public const string MAGReparti = "MAGReparti";

		public const string STDAnagrafiche = "STDAnagrafiche";

		public const string STDPianoDeiConti = "STDPianoDeiConti";
	}
}
