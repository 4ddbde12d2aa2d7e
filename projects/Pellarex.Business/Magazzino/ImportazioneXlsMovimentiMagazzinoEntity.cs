/*
 * Adds no members to its import base and only registers MovimentiMagazzinoEntity as a known type
 * for data-contract serialization.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
    [KnownType(typeof(MovimentiMagazzinoEntity))]
    public class ImportazioneXlsMovimentiMagazzinoEntity : ImportazioneXlsEntity
	{
	}
}
