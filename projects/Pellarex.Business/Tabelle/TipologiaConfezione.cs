/*
 * Cached packaging-type entity under card item "TipologieConfezioni". GetTipologiaConfezione reads
 * it using the CodTipologia key.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "TipologieConfezioni" })]
    public class TipologiaConfezione : EntityDataInfoBase
    {
		public TipologiaConfezione()
		{
		}
		// The property is Tipologia but its Column name is "CodTipologia". That same parameter
		// name is also used for TipologiaFatturazione.
		[DataMember, Column(Name = "CodTipologia")]
		public string Tipologia {get; set;}

		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione {get; set;}

		// Volume is held as a decimal.
		[DataMember, Column(Name = "Volume")]
		public decimal Volume {get; set;}
    }
}
