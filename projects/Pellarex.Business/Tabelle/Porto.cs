/*
 * Cached lookup entity for the Porto table, listed under card item "Porti". CodPorto matches the
 * key parameter name that GetPorto sends.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "Porti" })]
    public class Porto : EntityDataInfoBase
	{
        public Porto()
            : base()
        {

        }

        #region Proprietà


		// Column name and property name are both CodPorto.
		[DataMember, Column(Name = "CodPorto")]
        public string CodPorto {get; set;}

		[DataMember, Column(Name = "Descrizione")]
        public string Descrizione {get; set;}

        #endregion
    }
}
