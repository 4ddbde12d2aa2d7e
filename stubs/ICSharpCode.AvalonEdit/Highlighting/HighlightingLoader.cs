// Stand-in for ICSharpCode.AvalonEdit.Highlighting.Xshd.HighlightingLoader (AvalonEdit, not served by
// any package registry): reads an .xshd definition and keeps its name (the stand-in editor draws no colours).
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager resolver)
        {
            XElement root = XElement.Load(reader);
            return new XshdDefinition((string)root.Attribute("name"));
        }

        class XshdDefinition : IHighlightingDefinition
        {
            public XshdDefinition(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
        }
    }
}
