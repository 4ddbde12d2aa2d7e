/*
 * Variant of the issued-DDT selection whose document type is FormulaInterno and whose DMS
 * attachment item is DdtEmessiAFornitore, linked by IdDocumento.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    [DataContract( Namespace = EntityHelper.NAMESPACE )]
    public class FincatoDDTEmessoAFornitoreEntity : FincatoDDTEmessoEntity
    {
        #region Constructor
        /// <summary>
        /// The base constructor runs first, so its DDTEmesso type is overwritten here, and
        /// Accompagnatoria is set to true again.
        /// </summary>
        public FincatoDDTEmessoAFornitoreEntity()
            : base()
        {
            TipoDocumento = TipologiaDocumento.FormulaInterno;
            Accompagnatoria = true;
        }
        #endregion

        #region Public Properties

        #endregion

        #region Public Methods
        public override DmsReportAttachment DmsReportAttachment()
        {
            return new DmsReportAttachment { ItemName = "DdtEmessiAFornitore", PkLink = IdDocumento.ToString() };
        }
        #endregion

        #region Internal Methods

        #endregion

        #region Protected Methods

        #endregion
    }
}
