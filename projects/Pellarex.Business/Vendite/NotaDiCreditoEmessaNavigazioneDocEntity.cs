/*
 * Navigation entity pinned to the NotaDiCreditoEmessa document type; the ATTDoc head, row and
 * detail tables are inherited from the sales base class.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class NotaDiCreditoEmessaNavigazioneDocEntity : DocumentoVenditaNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa;
            }
        }
    }
}
