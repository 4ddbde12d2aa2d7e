/*
 * Holds one serializable PeriodicitaTipologiaScritturaExtra value, TipoPeriodicita, read from the
 * column of the same name.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScrittureExtraContSemplificata : EntityDataInfoBase
    {
        #region Avvalorati per via stored

        /// <summary>
        /// The setter is public, so the value can be changed after loading.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPeriodicita")]
        public PeriodicitaTipologiaScritturaExtra TipoPeriodicita { get; set; }

        #endregion
    }
}
