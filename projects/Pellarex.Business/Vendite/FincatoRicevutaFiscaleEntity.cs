/*
 * Fiscal-receipt selection built on the issued-document defaults. Only the type RicevutaFiscale
 * and the DMS item name RicevuteFiscali differ, with the link key taken from IdDocumento.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FincatoRicevutaFiscaleEntity : FincatoDocumentiEmessiEntity
    {
        #region Constructor
        public FincatoRicevutaFiscaleEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.RicevutaFiscale;
        }
        #endregion
        #region Public Methods
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment { ItemName = "RicevuteFiscali", PkLink = IdDocumento.ToString() };
        }
        #endregion
    }
}
