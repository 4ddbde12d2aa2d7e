/*
 * Groups a list of Attributo items as a serializable entity, tagged by EDICachable with the
 * FamigliaAttributi card item name. Attributi stays null until set.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	/// <summary>
	/// Classe rappresentante la famiglia degli attributi
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "FamigliaAttributi" })]
    public class FamigliaAttributi : EntityDataInfoBase
	{
		#region Proprietà

		[DataMember]
		public List<Attributo> Attributi { get; set; }

		#endregion
	}
}
