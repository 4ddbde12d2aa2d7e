/*
 * Serializable result holding a single IdAnagrafica value, tagged EDICachable for six card item
 * names.
 */
using Pellarex.EstroAF; 
using System.Runtime.Serialization;


namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "AnagraficaAgenti", "AnagraficaClienti", "AnagraficaContatti", "AnagraficaFornitori", "AnagraficaVettori", "CasseCorrispettivi" })]
	public class PartitaIvaResult : Pellarex.EstroAF.EntityDataInfoBase
	{
		public PartitaIvaResult() {
		}
		
		// Stays zero when a payload omits this member.
		[DataMember]
		public int IdAnagrafica { get; set; }
		
	}
}
