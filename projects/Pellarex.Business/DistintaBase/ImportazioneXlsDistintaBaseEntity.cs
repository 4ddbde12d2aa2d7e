/*
 * Spreadsheet-import entity for bills of materials that declares GestioneDistintaBaseRealeEntity
 * as a known serialization type.
 */
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(GestioneDistintaBaseRealeEntity))]
    public class ImportazioneXlsDistintaBaseEntity : ImportazioneXlsEntity
    {
	}
}
