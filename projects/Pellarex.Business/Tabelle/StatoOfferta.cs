/*
 * Cached offer-state entity, registered under two card item names. GetStatoOfferta reads it by the
 * pair IdStatoOfferta and TipoOfferta.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "StatoOfferta", "StatoRichiestaOffertaFornitore" })]
    public class StatoOfferta : EntityDataInfoBase
    {
		public StatoOfferta()
		{
		}
		[DataMember, Column(Name = "IdStatoOfferta")]
		public int IdStatoOfferta {get; set;}

		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione {get; set;}

		// Int16 in the entity, but GetStatoOfferta sends it as DataType.Int. Together with
		// IdStatoOfferta it forms the lookup key.
		[DataMember, Column(Name = "TipoOfferta")]
		public Int16 TipoOfferta {get; set;}
    }
}
