/*
 * Bundle-specific link row type, with no members beyond its base class.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaLegameDistintaBaseBundle : RigaLegameDistintaBase
	{

	}
}
