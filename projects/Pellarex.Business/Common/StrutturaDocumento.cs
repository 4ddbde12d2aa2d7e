/*
 * Mutable value type that groups a document's type, registration date, family, register, numbering
 * code, number, protocol and ProtocolloDaNumeroDocumento flag.
 */
using System;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public struct StrutturaDocumento
    {
        public TipologiaDocumento TipoDocumento;
        public DateTime DataRegistrazione;

        public TipoFamigliaDocumento TipoFamiglia;

        public TipoRegistro TipoRegistro;

        public string CodiceNumerazione;

        public string NumeroDocumento;
        public int Protocollo;
        public bool ProtocolloDaNumeroDocumento;
    }

}
