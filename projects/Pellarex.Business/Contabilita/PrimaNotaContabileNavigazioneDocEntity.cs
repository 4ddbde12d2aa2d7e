/*
 * Defines four navigation entities that all point at the same two tables, COGPrimeNoteTeste and
 * COGPrimeNoteRCont, and return an empty TabellaDettaglioEvasione. Two classes derive directly
 * from DocumentoCommonNavigazioneDocEntity and repeat all three table overrides. The other two
 * derive from the abstract PrimaNotaDocumentoNavigazioneDocEntity, which supplies the tables once,
 * so those two override only TipoDocumento. How the base class uses these names is not decided
 * here.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    [DataContract(
    Namespace = "http://www.pellarex.it/entity"
    )]
    public class PrimaNotaContabileProvvNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        override public string TabellaTeste
        {
            get { return "COGPrimeNoteTeste"; }
        }
        override public string TabellaRighe
        {
            get { return "COGPrimeNoteRCont"; }
        }
        override public string TabellaDettaglioEvasione
        {
            // Returns string.Empty rather than null, as every class in this file does.
            get { return string.Empty; }
        }
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.PrimaNotaDefinitiva;
            }
        }
    }

    [DataContract(
    Namespace = "http://www.pellarex.it/entity"
    )]
    public class PrimaNotaContabileDefNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        override public string TabellaTeste
        {
            get { return "COGPrimeNoteTeste"; }
        }
        override public string TabellaRighe
        {
            get { return "COGPrimeNoteRCont"; }
        }
        override public string TabellaDettaglioEvasione
        {
            get { return string.Empty; }
        }
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.PrimaNotaDefinitiva;
            }
        }
    }

    [DataContract(
    Namespace = "http://www.pellarex.it/entity"
    )]
    public class PrimaNotaDocumentoProvvNavigazioneDocEntity : PrimaNotaDocumentoNavigazioneDocEntity
    {
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                // The only class in this file that reports PrimaNotaProvvisoria.
                return TipologiaDocumento.PrimaNotaProvvisoria;
            }
        }
    }

    [DataContract(
    Namespace = "http://www.pellarex.it/entity"
    )]
    public class PrimaNotaDocumentoDefNavigazioneDocEntity : PrimaNotaDocumentoNavigazioneDocEntity
    {
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.PrimaNotaDefinitiva;
            }
        }
    }

    [DataContract(
    Namespace = "http://www.pellarex.it/entity"
    )]
    public abstract class PrimaNotaDocumentoNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        override public string TabellaTeste
        {
            get { return "COGPrimeNoteTeste"; }
        }
        override public string TabellaRighe
        {
            get { return "COGPrimeNoteRCont"; }
        }
        override public string TabellaDettaglioEvasione
        {
            get { return string.Empty; }
        }
    }
}
