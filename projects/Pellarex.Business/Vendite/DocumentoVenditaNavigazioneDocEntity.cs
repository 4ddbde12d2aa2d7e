/*
 * Abstract base that pins every sales navigation entity to the ATTDocTeste, ATTDocRighe and
 * ATTDocDettaglioEvasione tables, so subclasses only supply TipoDocumento. Changing a table name
 * here affects every derived type at once.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public abstract class DocumentoVenditaNavigazioneDocEntity : DocumentoOperativoNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "ATTDocTeste";
            }
        }

        public override string TabellaRighe
        {
            get
            {
                return "ATTDocRighe";
            }
        }

        public override string TabellaDettaglioEvasione
        {
            get
            {
                return "ATTDocDettaglioEvasione";
            }
        }
    }
}
