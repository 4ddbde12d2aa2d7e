/*
 * Shows an electronic-invoice XML as a readable page. The XML passed in the client parameter is
 * transformed with an XSL stylesheet embedded in this assembly, and the HTML is written to a fixed
 * file in the temp folder. The path of that file, not the XML text, is stored in Entity.TestoXML.
 * Closing the dialog with Cancel deletes the file. If the stylesheet resource cannot be found, the
 * raw XML is written instead, with its stylesheet processing instruction removed.
 */
using Pellarex.Common;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public class VisualizzaXmlFatturazioneElettronicaManager : UIManagerBase
    {
        ModalCommand mServerCommand;
        public VisualizzaXmlFatturazioneElettronicaEntity Entity { get { return (VisualizzaXmlFatturazioneElettronicaEntity)mEntity; } }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            
            if (ClientParam != null)
            {
                var dati = ClientParam as VisualizzaXmlParam;
                // The file name is fixed, so each load overwrites the file written by the previous
                // load.
                var res = Path.Combine(Path.GetTempPath(), "FileAppoggio.htm");
                File.WriteAllText(res, Convert("Pellarex.Common.Modal.VisualizzaXml.FoglioStileFattura.xsl", dati.TestoXML));
                Entity.TestoXML = res;
            }

            
           
           
        }

        /// <summary>
        /// The temp file is removed only after the "Cancel" action. For other actions it stays on
        /// disk until the next load overwrites it.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            if (action=="Cancel")
            {
                var res = Path.Combine(Path.GetTempPath(), "FileAppoggio.htm");
                if (File.Exists(res))
                {
                    File.Delete(res);
                }
            }
        }

        /// <summary>
        /// Loads the XSL from the embedded resource and compiles it with XslCompiledTransform. It
        /// then transforms the XML string without parameters into a memory stream and decodes the
        /// bytes as UTF-8. When the resource is missing, no transform happens and only the
        /// stylesheet reference is stripped from the input.
        /// </summary>
        public string Convert(string xsltResourceName, string xmlContent)
        {
            using (var xsltStream = EmbeddedResourceHelper.GetResource(xsltResourceName, GetType().Assembly))
            {


                if (xsltStream == null)
                    return RemoveXslStylesheetReference(xmlContent);

                XslCompiledTransform xslt = new XslCompiledTransform();
                
                using (var xsltReader = XmlReader.Create(xsltStream))
                {
                    xslt.Load(xsltReader);
                }
                XmlReader xmlReader;

                using (var inputStringReader = new StringReader(xmlContent))
                {

                    using (xmlReader = XmlReader.Create(inputStringReader))
                    {
                        using (var output = new MemoryStream())
                        {
                            xslt.Transform(xmlReader, null, output);
                            output.Position = 0;
                            return Encoding.UTF8.GetString(output.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the first "&lt;?xml-stylesheet ... ?&gt;" instruction, including its
        /// closing "?&gt;". Example: "&lt;?xml version=\"1.0\"?&gt;&lt;?xml-stylesheet
        /// href=\"a.xsl\"?&gt;&lt;F/&gt;" becomes "&lt;?xml version=\"1.0\"?&gt;&lt;F/&gt;". Input
        /// without that instruction is returned as it is.
        /// </summary>
        public static string RemoveXslStylesheetReference(string xmlContent)
        {
            var result = xmlContent;
            var xslStylesheetReferenceStartPosition = xmlContent.IndexOf("<?xml-stylesheet");
            if (xslStylesheetReferenceStartPosition != -1)
            {
                // The search for "?>" starts at the instruction, so the XML declaration's own "?>"
                // earlier in the text is skipped.
                var xslStylesheetReferenceEndPosition = xmlContent.IndexOf("?>", xslStylesheetReferenceStartPosition);
                result = xmlContent.Substring(0, xslStylesheetReferenceStartPosition) + xmlContent.Substring(xslStylesheetReferenceEndPosition + 2);
            }
            return result;
        }
    }
}
