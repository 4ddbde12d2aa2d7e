/*
 * Wraps a list of calendar day rows and is valid only when that list is non-empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CalendarioGiorni : EntityDataInfoBase
    {
        public CalendarioGiorni()
        {
            Giorni = new List<CalendarioGiorniRiga>();
        }

        [DataMember]
        public List<CalendarioGiorniRiga> Giorni { get; protected set; }

        /// <summary>
        /// Keeps the caller's list itself. An empty list gives IsValid false and 31 rows give true.
        /// A null list throws at Count after Giorni is already set.
        /// </summary>
        public void SetGiorni(List<CalendarioGiorniRiga> giorni)
        {
            Giorni = giorni;
            IsValid = Giorni.Count>0;
        }
    }
}
