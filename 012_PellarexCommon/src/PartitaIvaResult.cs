using CommonEntity.EntityCache; 
using CommonEntity.EntityReports; 
using CoreEntity; 
using CoreEntity.Enumerators; 
using Pellarex.EstroAF; 
using UtilityGestionale; 
using System.Runtime.Serialization;
using Pellarex.EstroAF.Interface;


namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "AnagraficaAgenti", "AnagraficaClienti", "AnagraficaContatti", "AnagraficaFornitori", "AnagraficaVettori", "CasseCorrispettivi" })]
	public class PartitaIvaResult : Pellarex.EstroAF.EntityDataInfoBase
	{
		public PartitaIvaResult() {
		}
		
		[DataMember]
		public int IdAnagrafica { get; set; }
		
	}
}
