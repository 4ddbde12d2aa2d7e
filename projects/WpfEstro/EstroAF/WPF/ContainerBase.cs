/*
 * Container entries holding a name, an assembly-qualified name string and a title;
 * AccordionContainer adds no members of its own.
 */
using Pellarex.EstroAF.Core;
using System.Xml.XPath;

namespace Pellarex.EstroAF.WPF
{
    public class AccordionContainer : ContainerBase
    {
        #region Public Constructors

        #endregion Public Constructors
    }

    public class ContainerBase : XAMLEntryWithLicenseBase
    {
        public string Name { get; set; }
        public string AssemblyQualifiedName { get; set; }
        public string Title { get; set; }
    }
}
