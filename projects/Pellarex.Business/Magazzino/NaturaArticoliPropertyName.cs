namespace Pellarex.Magazzino
{
	/// <summary>
	/// Nomi delle colonne della tabella MAGNaturaArticoli usate nei filtri.
	/// </summary>
	public static class NaturaArticoliPropertyName
	{
		public const string CodNatura = "CodNatura";
	}
}
