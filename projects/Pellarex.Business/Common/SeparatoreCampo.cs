/*
 * Holds a field's name, character count and data type, set by the constructor and changeable
 * through public setters.
 */
namespace Pellarex.Common
{
	internal class SeparatoreCampo
	{
		public string NomeCampo { get; set; }

		public int NumeroCaratteri { get; set; }

		public string DataType { get; set; }

		public SeparatoreCampo(string nomeCampo, int numeroCaratteri, string dataType)
		{
			NomeCampo = nomeCampo;
			NumeroCaratteri = numeroCaratteri;
			DataType = dataType;
		}
	}
}
