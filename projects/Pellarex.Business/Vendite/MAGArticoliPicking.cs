/*
 * Article row of a picking temporary table, holding the article code, the GestitoLotti and
 * GestitoMatricole flags, a variant count and the base unit code. All of these are serializable
 * auto-properties tied to columns.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MAGArticoliPicking : AbstractTempTableItem
    {
        #region Colonne Base

        [DataMember]
        [Column(Name = "CodArt")]
        public string CodiceArticolo { get; set; }

        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti { get; set; }

        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole { get; set; }

        /// <summary>
        /// NrVarianti is a plain count with no range check, and it reads 0 when unset.
        /// </summary>
        [DataMember]
        [Column(Name = "NrVarianti")]
        public int NrVarianti { get; set; }

        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string CodUnMisBase { get; set; }

        #endregion
    }
}
