/*
 * Abstract base for navigation over purchase documents. It pins the header, row and
 * fulfilment-detail table names to the PasDoc tables, so each subclass only has to supply its
 * TipoDocumento.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class DocumentoAcquistoNavigazioneDocEntity : DocumentoOperativoNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get { return DbConstant.PasDocTeste; }
        }
        public override string TabellaRighe
        {
            get { return DbConstant.PasDocRighe; }
        }
        public override string TabellaDettaglioEvasione
        {
            get { return DbConstant.PasDocDettaglioEvasione; }
        }
    }
}
