namespace Pellarex.Magazzino
{
	/// <summary>
	/// Nomi delle colonne della tabella MAGAnagraficaArticoli usate nei filtri.
	/// </summary>
	public static class ArticoliPropertyName
	{
		public const string TipoArticoloProduzione = "TipoArticoloProduzione";
	}
}
