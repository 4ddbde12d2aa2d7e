using System.Xml.Linq;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base of the actions a format condition applies when it holds; Property names the cell the
    /// action is applied to.
    /// </summary>
    public abstract class AbstractFormatAction
    {
        public string Property { get; set; }

        /// <summary>
        /// Reads the Property attribute; a missing attribute keeps the current value.
        /// </summary>
        internal virtual void Parse(XElement xElem)
        {
            XAttribute propertyAttr = xElem.Attribute("Property");
            if (propertyAttr != null)
            {
                this.Property = propertyAttr.Value;
            }
        }
    }
}
