/*
 * Supplier variant of the product listing entity; it only changes the reported party type to
 * Fornitore.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiFornitoriEntity : ProdottiClientiFornitoriEntity
    {
        #region IMPLEMENTAZIONE
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
     
        #endregion

        #region proprietà
        /// <summary>
        /// Only the getter is overridden; the inherited setter still discards any value.
        /// </summary>
        [DataMember]
        public override TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return TipoAnagrafica.Fornitore;
            }
        }

        #endregion

    }
}
