/*
 * Cached order-state entity under card item "StatoOrdine". GetStatoOrdine reads it by IdStato
 * alone.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "StatoOrdine" })]
    public class StatoOrdine : EntityDataInfoBase
    {
		public StatoOrdine()
		{
		}
		// The property is Stato but its Column name is "IdStato". That matches the parameter name
		// GetStatoOrdine sends.
		[DataMember, Column(Name = "IdStato")]
		public int Stato {get; set;}

		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione {get; set;}

		[DataMember, Column(Name = "TipoOrdine")]
		public Int16 TipoOrdine {get; set;}
    }
}
