/*
 * Holds a pair of integer identifiers, IdDoc and IdRiga, which stay settable after construction.
 */
namespace Pellarex.Common
{
	public class DettagliModificati
	{
		public DettagliModificati(int idDoc, int idRiga)
		{
			IdDoc = idDoc;
			IdRiga = idRiga;
		}

		public int IdDoc { get; set; }

		public int IdRiga { get; set; }
	}
}
