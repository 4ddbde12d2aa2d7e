using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Filling of the substitute storage XML templates: the elements an XPath names get the value
    /// as their text (a null value leaves them empty).
    /// </summary>
    public static class XDocumentExtensions
    {
        public static void XPathSetValue(this XDocument document, string xpath, string value)
        {
            foreach (XElement element in document.XPathSelectElements(xpath))
            {
                element.Value = value ?? string.Empty;
            }
        }
    }
}
