/*
 * Carries the result of checking an extension config file: its error messages and an XML document.
 */
namespace Pellarex.EstroAF.Core
{
    public class ExtensionConfigFileValidation
    {
        public ExtensionConfigFileValidation()
        {
            this.Errors = new MessageList();
        }

        /// <summary>
        /// Keeps the given list as passed, so passing null leaves Errors null.
        /// </summary>
        public ExtensionConfigFileValidation(MessageList errors) => this.Errors = errors;

        public MessageList Errors { get; set; }

        public System.Xml.Linq.XDocument XmlConfig { get; set; }
    }
}
