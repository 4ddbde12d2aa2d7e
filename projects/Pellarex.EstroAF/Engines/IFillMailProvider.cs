/*
 * Declares filling a mail entity, plus a settable string-to-string SubstituteList.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines
{
    public interface IFillMailProvider
    {
        void Fill(EMailEntity mail);
        Dictionary<string, string> SubstituteList { get; set; }
    }
}
