/*
 * Describes one temp-table row with a decimal Totale and an integer IdCassaCorrispettivo, each a
 * DataMember mapped by Column to the column of the same name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Contropartite per pagamenti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScontrinoContropartitePagamenti : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale { get; set; }

        [DataMember]
        [Column(Name = "IdCassaCorrispettivo")]
        public int IdCassaCorrispettivo { get; set; }
    }
}
