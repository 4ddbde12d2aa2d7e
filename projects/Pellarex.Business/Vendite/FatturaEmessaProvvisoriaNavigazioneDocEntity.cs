/*
 * Navigation entity pinned to the FatturaEmessaProvvisoria document type, sharing the ATTDoc head,
 * row and detail tables of the sales base class.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class FatturaEmessaProvvisoriaNavigazioneDocEntity : DocumentoVenditaNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.FatturaEmessaProvvisoria;
            }
        }
    }
}
