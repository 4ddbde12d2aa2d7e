/*
 * Issued-invoice selection. The base constructor sets the shared defaults, then the type becomes
 * FatturaEmessa, and report attachments go under FattureEmesse keyed by IdDocumento.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract( Namespace = EntityHelper.NAMESPACE )]
    public class FincatoFatturaEmessaEntity : FincatoDocumentiEmessiEntity
    {
        public FincatoFatturaEmessaEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.FatturaEmessa;
        }
        #region Public Methods
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment { ItemName = "FattureEmesse", PkLink = IdDocumento.ToString() };
        }
        #endregion
    }
}
