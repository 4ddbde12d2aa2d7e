/*
 * Serializable confirmation entity that carries a single flag, NuovaRevisione; its validation hook
 * adds no messages, so it never reports errors of its own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfermaDistintaEntity : AbstractModalEntity
    {
        #region Proprieta Pubbliche
        [DataMember]
        public bool NuovaRevisione { get; set; }
        #endregion
        #region Override Metodi
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion
    }
}
