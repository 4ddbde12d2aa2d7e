using System;
using System.Xml;
using System.Xml.Linq;

namespace Pellarex.EstroAF.Builder
{
    /// <summary>
    /// Funzioni comuni dei builder che leggono le definizioni XML della UI: creazione dei control
    /// descriptor, uri delle immagini e verifica della licenza degli elementi.
    /// </summary>
    public static class BuilderUtil
    {
        private const string ATTR_LICENSE_GROUP = "LicenseGroup";
        private const string THEME_PLACEHOLDER = "$Theme";

        /// <summary>
        /// Crea un control descriptor del tipo dato, anche se il suo costruttore non è pubblico.
        /// </summary>
        public static ControlDescriptor ControlDescriptorFactory(Type controlDescriptorType)
        {
            return (ControlDescriptor)Activator.CreateInstance(controlDescriptorType, true);
        }

        /// <summary>
        /// Uri pack dell'immagine contenuta come risorsa nell'assembly indicato. Null se manca
        /// l'immagine.
        /// </summary>
        public static Uri GetUri(string assemblyFile, string image)
        {
            if (string.IsNullOrEmpty(image))
            {
                return null;
            }
            if (string.IsNullOrEmpty(assemblyFile))
            {
                return new Uri(image, UriKind.RelativeOrAbsolute);
            }
            string assemblyName = assemblyFile.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || assemblyFile.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                ? assemblyFile.Substring(0, assemblyFile.Length - 4)
                : assemblyFile;
            return new Uri("pack://application:,,,/" + assemblyName + ";component/" + image.TrimStart('/'));
        }

        /// <summary>
        /// Come GetUri(assemblyFile, image), con "$Theme" nel percorso dell'immagine sostituito dal
        /// nome del tema corrente ("Themes/$Theme/Images/plus.png").
        /// </summary>
        public static Uri GetUri(string assemblyFile, string image, string themeName)
        {
            if (!string.IsNullOrEmpty(image) && !string.IsNullOrEmpty(themeName))
            {
                image = image.Replace(THEME_PLACEHOLDER, themeName);
            }
            return GetUri(assemblyFile, image);
        }

        /// <summary>
        /// Uri di un'immagine data col nome qualificato "Assembly;percorso": un uri completo è
        /// restituito com'è, un nome senza assembly diventa un uri relativo.
        /// </summary>
        public static Uri GetUri(string imageQualifiedName)
        {
            if (string.IsNullOrEmpty(imageQualifiedName))
            {
                return null;
            }
            Uri absoluteUri;
            if (Uri.TryCreate(imageQualifiedName, UriKind.Absolute, out absoluteUri))
            {
                return absoluteUri;
            }
            int separator = imageQualifiedName.IndexOf(';');
            if (separator > 0)
            {
                string image = imageQualifiedName.Substring(separator + 1);
                if (image.StartsWith("component/"))
                {
                    image = image.Substring("component/".Length);
                }
                return GetUri(imageQualifiedName.Substring(0, separator).TrimStart('/'), image);
            }
            return new Uri(imageQualifiedName, UriKind.Relative);
        }

        /// <summary>
        /// Un elemento senza attributo LicenseGroup (o vuoto) è sempre utilizzabile; altrimenti
        /// solo se il gruppo è abilitato dalla licenza.
        /// </summary>
        public static bool CanUseAccordingLicense(XElement element)
        {
            XAttribute attribute = element.Attribute(ATTR_LICENSE_GROUP);
            return IsLicensed(attribute == null ? null : attribute.Value);
        }

        public static bool CanUseAccordingLicense(XmlNode node)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[ATTR_LICENSE_GROUP];
            return IsLicensed(attribute == null ? null : attribute.Value);
        }

        /// <summary>
        /// resolveUserVariable riguarda solo i valori delle variabili utente: la licenza è
        /// verificata in ogni caso.
        /// </summary>
        public static bool CanUseAccordingLicense(XmlNode node, bool resolveUserVariable)
        {
            return CanUseAccordingLicense(node);
        }

        private static bool IsLicensed(string licenseGroup)
        {
            return string.IsNullOrEmpty(licenseGroup) || LicenseHelper.IsEnabled(licenseGroup);
        }
    }
}
