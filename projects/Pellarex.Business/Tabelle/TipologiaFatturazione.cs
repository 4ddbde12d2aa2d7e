/*
 * Declares a data-contract entity whose two string properties are each bound to a named column and
 * serialized as data members.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Cached under "TipologieFatturazione". GetTipologiaFatturazione sends its code as
    /// CodTipologia.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "TipologieFatturazione" })]
    public class TipologiaFatturazione : EntityDataInfoBase
    {
		// The parameterless base constructor still runs implicitly, just as with the explicit
		// base() call in Porto.
		public TipologiaFatturazione()
		{
		}

		// The property is named Tipologia, but the column it maps to is CodTipologia.
		[DataMember, Column(Name = "CodTipologia")]
		public string Tipologia {get; set;}

		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione {get; set;}
    }
}
