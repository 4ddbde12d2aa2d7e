/*
 * Result entity for a purchase document row that reads four sub-results: base, common base, common
 * and operative row data. Both constructors fill Results with the same four in the same order, and
 * OnGetResults passes that array to Execute together with the repository and parameters.
 */
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per recupero dati riga documento acquisto")]
    [RepositorySubType(typeof(RigaDocumentoAcquistiParamEntity))]
    public class RigaDocumentoAcquistoResult : RigaDocumentoOperativoResult
    {
        protected override EnumerableResultEntity[] Results { get; }

        public RigaDocumentoAcquistoResult(IRepository repository, IDataParameter[] queryParameters) : base(repository, queryParameters)
        {
            Results = new EnumerableResultEntity[]
            {
                RigaDocumentoBaseResult,
                RigaDocumentoCommonBaseResult,
                RigaDocumentoCommonResult,
                RigaDocumentoOperativoResult,
            };
        }

        /// <summary>
        /// Uses the array built by the constructor. Changing its contents in one constructor but
        /// not the other would make the two construction paths read different sub-results.
        /// </summary>
        protected override void OnGetResults(IRepository repository, IDataParameter[] queryParameters)
        {
            Execute(repository, queryParameters, Results);
        }

        public RigaDocumentoAcquistoResult()
        {
            Results = new EnumerableResultEntity[]
            {
                RigaDocumentoBaseResult,
                RigaDocumentoCommonBaseResult,
                RigaDocumentoCommonResult,
                RigaDocumentoOperativoResult,
            };
        }
    }
}
