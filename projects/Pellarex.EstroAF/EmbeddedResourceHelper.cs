using System.IO;
using System.Reflection;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Lettura delle risorse incorporate in un assembly, by their full manifest name (e.g.
    /// "Pellarex.EstroAF.Resources.emailLayout.htm"). A missing resource gives null.
    /// </summary>
    public static class EmbeddedResourceHelper
    {
        public static Stream GetResource(string resourceName, Assembly assembly)
        {
            return assembly.GetManifestResourceStream(resourceName);
        }

        /// <summary>
        /// Testo della risorsa; the encoding is taken from its byte order mark, UTF-8 otherwise.
        /// </summary>
        public static string GetStringResource(string resourceName, Assembly assembly)
        {
            using (var stream = GetResource(resourceName, assembly))
            {
                if (stream == null)
                {
                    return null;
                }

                using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
