/*
 * Narrows the manager's stored entity to DMSCompanyDocumentEntity, yielding null for any other
 * type.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class DMSCompanyDocumentManager : UIManagerBase
    {
        public new DMSCompanyDocumentEntity Entity
        {
            get { return mEntity as DMSCompanyDocumentEntity; }
        }
    }
}
