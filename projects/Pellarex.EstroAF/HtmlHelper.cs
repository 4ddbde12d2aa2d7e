using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Funzioni sull'HTML dell'editor: le immagini sono incorporate nel testo come data uri, così
    /// l'HTML resta valido fuori dal client (mail, stampe).
    /// </summary>
    public static class HtmlHelper
    {
        private static readonly Regex ImgSrcRegex = new Regex("<img\\b[^>]*?\\bsrc\\s*=\\s*([\"'])(?<src>.*?)\\1", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Sostituisce le immagini che puntano a un file locale (percorso o uri file://) con il
        /// contenuto del file in base64. Le altre immagini e i file che non esistono restano
        /// invariati. Null resta null.
        /// </summary>
        public static string EmbedImages(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            return ImgSrcRegex.Replace(html, match =>
            {
                Group src = match.Groups["src"];
                string filePath = GetLocalFilePath(src.Value);
                if (filePath == null || !File.Exists(filePath))
                {
                    return match.Value;
                }
                string dataUri = "data:" + GetMimeType(filePath) + ";base64," + Convert.ToBase64String(File.ReadAllBytes(filePath));
                return match.Value.Substring(0, src.Index - match.Index) + dataUri + match.Value.Substring(src.Index - match.Index + src.Length);
            });
        }

        /// <summary>
        /// Url "blob:" delle immagini presenti nell'HTML, ognuna una sola volta, nell'ordine in cui
        /// compaiono.
        /// </summary>
        public static List<string> GetBlobUrlImages(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return new List<string>();
            }
            return ImgSrcRegex.Matches(html).Cast<Match>()
                .Select(a => a.Groups["src"].Value)
                .Where(a => a.StartsWith("blob:", StringComparison.OrdinalIgnoreCase))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Data uri dell'immagine letta da un blob, con il nome del file come parametro "name".
        /// </summary>
        public static string EmbedBlobInfo(string fileName, string base64)
        {
            string name = string.IsNullOrEmpty(fileName) ? string.Empty : "name=" + Uri.EscapeDataString(Path.GetFileName(fileName)) + ";";
            return "data:" + GetMimeType(fileName) + ";" + name + "base64," + base64;
        }

        private static string GetLocalFilePath(string src)
        {
            if (string.IsNullOrWhiteSpace(src) || src.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            Uri uri;
            if (Uri.TryCreate(src, UriKind.Absolute, out uri))
            {
                return uri.IsFile ? uri.LocalPath : null;
            }
            return Path.IsPathRooted(src) ? src : null;
        }

        private static string GetMimeType(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return "image/png";
            }
            return System.Web.MimeMapping.GetMimeMapping(fileName);
        }
    }
}
