/*
 * Holds the search manager and the company-document manager as two settable properties.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    public class DMSManagerLocator
    {
        public DMSSearchManager DMSSearch { get; set; }
        public DMSCompanyDocumentManager DMSCompanyDocument { get; set; }
    }
}
