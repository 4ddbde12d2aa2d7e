namespace Pellarex.Magazzino
{
	#region SCELTA ARTICOLI NON MOVIMENTATI

	/// <summary>
	/// Which articles the report of articles not moved lists: those never moved, or those with a
	/// stock or availability other than zero. The value goes to the report as a location
	/// parameter; no code gives a number, so the members follow the order first met.
	/// </summary>
	public enum SceltaArticoliNonMovimentati
	{
		Mai = 0,
		Giacenza = 1
	}
	#endregion

}
