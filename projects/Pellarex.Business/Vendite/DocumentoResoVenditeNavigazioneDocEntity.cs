/*
 * Navigation entity pinned to the ResoVendite document type; the head, row and detail tables are
 * inherited from DocumentoVenditaNavigazioneDocEntity unchanged.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class DocumentoResoVenditeNavigazioneDocEntity : DocumentoVenditaNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.ResoVendite;
            }
        }
    }
}
