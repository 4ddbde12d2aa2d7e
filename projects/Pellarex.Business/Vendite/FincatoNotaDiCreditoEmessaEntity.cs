/*
 * Issued credit-note selection. The base sets the shared defaults first, then the type becomes
 * NotaDiCreditoEmessa, and attachments are filed under NoteAccreditoEmesse with IdDocumento as
 * link.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract( Namespace = EntityHelper.NAMESPACE )]
    public class FincatoNotaDiCreditoEmessaEntity : FincatoDocumentiEmessiEntity
    {
        public FincatoNotaDiCreditoEmessaEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.NotaDiCreditoEmessa;
        }
        #region Public Methods
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment { ItemName = "NoteAccreditoEmesse", PkLink = IdDocumento.ToString() };
        }
        #endregion
    }
}
