/*
 * Parameter entity that adds a TempTable1N, TemporaneoListino, to the generic parameters of a
 * spreadsheet list import.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	public class ImportazioneListinoXlsParamEntity : GenericParamEntity
	{
		[DataMember]
		public TempTable1N TemporaneoListino { get; set; }
	}
}
