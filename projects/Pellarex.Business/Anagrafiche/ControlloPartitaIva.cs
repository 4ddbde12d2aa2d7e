/*
 * Carries a single flag, read from the EsistePartitaIva column, that reports whether a VAT number
 * already exists.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ControlloPartitaIva : EntityDataInfoBase
    {
        public ControlloPartitaIva()
        {
        }

        [DataMember]
        [Column(Name = "EsistePartitaIva")]
        public bool EsistePartitaIva { get; set; }
    }
}
