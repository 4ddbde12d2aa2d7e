/*
 * Cached lookup entity for company departments, listed under card item "RepartiAziendali". It is
 * read by GetRepartoAziendale using the CodReparto key.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "RepartiAziendali" })]
    public class RepartoAziendale : EntityDataInfoBase
    {
		public RepartoAziendale()
		{
		}
		[DataMember, Column(Name = "CodReparto")]
		public string CodReparto {get; set;}

		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione {get; set;}

		// Responsabile is a plain string column. It is not part of the key used by
		// GetRepartoAziendale.
		[DataMember, Column(Name = "Responsabile")]
		public string Responsabile {get; set;}
    }
}
