/*
 * Navigation entity that adds no data of its own and overrides TipoDocumento to return the
 * constant FatturaRicevutaProvvisoria for every instance.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class FatturaRicevutaProvvisoriaNavigazioneDocEntity : DocumentoAcquistoNavigazioneDocEntity
    {
        public override Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return Pellarex.Enum.TipologiaDocumento.FatturaRicevutaProvvisoria;
            }
        }
    }
}
