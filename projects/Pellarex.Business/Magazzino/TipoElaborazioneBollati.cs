/*
 * Enum telling a simulation run from a definitive one, with explicit values 0 and 1.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	#region TIPO BOLLATI

	public enum TipoElaborazioneBollati
	{
		Simulazione = 0,
		Definitiva = 1
	}
	#endregion

}
