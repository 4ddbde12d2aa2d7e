namespace Pellarex.Magazzino
{
	/// <summary>
	/// Nomi delle colonne della tabella MAGMarche usate nei filtri.
	/// </summary>
	public static class MarchePropertyName
	{
		public const string CodMarca = "CodMarca";
	}
}
