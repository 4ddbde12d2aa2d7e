/*
 * Carries a document family, a document type and the document and row ids as plain auto-properties
 * on a GenericParamEntity, without DataContract attributes; the ids stay 0 until set.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    public class ChiudiProduzioneParamEntity : GenericParamEntity
    {
        public ChiudiProduzioneParamEntity() { }

        public Pellarex.Enum.TipoFamigliaDocumento TipoFamigliaDocumento
        {
            get;
            set;
        }

        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get;
            set;
        }

        public Int32 IdDocumento
        {
            get;
            set;
        }

        public Int32 IdRiga
        {
            get;
            set;
        }
    }
}
