/*
 * Navigation entity pinned to the RicevutaFiscale document type; it inherits the ATTDoc head, row
 * and detail tables from the sales base class.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class RicevutaFiscaleNavigazioneDocEntity : DocumentoVenditaNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.RicevutaFiscale;
            }
        }
    }
}
