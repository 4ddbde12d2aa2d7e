/*
 * Navigation entity pinned to the NotaDiCreditoEmessaProvvisoria document type, using the same
 * ATTDoc head, row and detail tables inherited from the sales base class.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class NotaDiCreditoEmessaProvvisoriaNavigazioneDocEntity : DocumentoVenditaNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria;
            }
        }
    }
}
