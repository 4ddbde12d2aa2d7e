using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Price list row. UsaScalaSconti is stored in column UtilizzaScalaQta, so a rename of one does
    /// not follow the other.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaArticoloImportatoListini : RigaArticoloImportatoBase
    {
        #region Property

        [DataMember(), Column(Name = "TipoArticolo")]
        public TipoArticolo TipoArticolo { get; set; }

        [DataMember(), Column(Name = "ImportoSconto")]
        public decimal ImportoSconto { get; set; }

        /// <summary>
        /// Se vale true allora l'articolo deve utilizzare gli sconti presenti in scala quantità
        /// </summary>
        [DataMember(), Column(Name = "UtilizzaScalaQta")]
        public bool UsaScalaSconti { get; set; }
        #endregion Property
    }
}
