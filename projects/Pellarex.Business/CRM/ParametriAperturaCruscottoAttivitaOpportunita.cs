/*
 * A plain data contract of opening parameters: counterparty type and id, date range and Divisa,
 * with automatic properties that raise no change notifications.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;


namespace Pellarex.CRM
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ParametriAperturaCruscottoAttivitaOpportunita
	{
		[DataMember]
		public TipoAnagrafica TipoAnagrafica { get; set; }
		[DataMember]
		public int IdAnagrafica { get; set; }
		[DataMember]
		public DateTime DataInizio { get; set; }
		[DataMember]
		public DateTime DataFine { get; set; }
		[DataMember]
		public string Divisa { get; set; }
	}
}
