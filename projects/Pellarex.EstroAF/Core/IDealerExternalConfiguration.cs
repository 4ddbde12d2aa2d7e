/*
 * Contract for reading dealer functionalities and for returning a modified XDocument built from a
 * given configuration document.
 */
using System.Xml.Linq;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface IDealerExternalConfiguration
    {
        List<DealerFunctionality> ReadFunctionalities();
        XDocument ModifyConfig(XDocument document);
    }
}
