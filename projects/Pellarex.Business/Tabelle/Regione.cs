/*
 * Cached lookup entity for regions, listed under card item "Regioni", and returned by GetRegione.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new String[] { "Regioni" })]
    public class Regione : EntityDataInfoBase
	{
        public Regione()
            : base()
        {

        }

        #region Proprietà


		// The property is CodiceRegione but its Column name is "CodRegione". Renaming the property
		// leaves that mapping unchanged.
		[DataMember, Column(Name = "CodRegione")]
        public string CodiceRegione {get; set;}

		[DataMember, Column(Name = "Descrizione")]
        public string Descrizione {get; set;}

        #endregion
    }
}
