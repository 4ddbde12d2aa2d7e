/*
 * Factory hooks for the provider, each call returning a new, empty operative document row result
 * or an empty list for such results.
 */
namespace Pellarex.Operativi
{
    public partial class RigaDocumentoResultDataInfoProvider : EstroAF.Engines.EntityDataInfoProviderBase
    {

        protected virtual Common.RigaDocumentoOperativoResult CreateEntityInstance()
        {
            return new Pellarex.Common.RigaDocumentoOperativoResult();
        }
        protected virtual System.Collections.IList CreateEntityList()
        {
            // Exposed as a non-generic IList, so adding any other type fails at runtime.
            return new System.Collections.Generic.List<Pellarex.Common.RigaDocumentoOperativoResult>();
        }


    }
}
