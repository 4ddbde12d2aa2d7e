/*
 * Fixes the document type of an incassi distinta: TipoDocumento is overridden to return
 * DistintaIncassi every time, and validation is passed unchanged to the base class's OnIsValid.
 */
using System.Runtime.Serialization;
using Dati = Pellarex.Common;
    using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class DistinteIncassiEntity:DistinteIncassiPagamentiEntity
    {
        [EstroAF.Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return Enum.TipologiaDocumento.DistintaIncassi;
            }
        }

        protected override void OnIsValid(EstroAF.MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
