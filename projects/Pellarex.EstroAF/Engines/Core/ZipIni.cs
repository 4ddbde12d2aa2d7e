/*
 * Reads and writes the zip.ini settings file in a folder, which records a two-part version,
 * whether content is crypted and whether BCP character mode is used. Load parses the file with
 * regular expressions, and Save rewrites it as KEY=value lines. A file written by Save reads back
 * through Load only when Version has the form digit-dot-digit.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.Engines.Core
{
    public class ZipIni
    {
        public ZipIni()
        {
            // Crypted starts true, but whenever Load returns an object it has overwritten this,
            // since a file without a CRYPTED line is rejected.
            Crypted = true;
        }

        private const string INI_FILENAME = "zip.ini";

        public string Version { get; set; }
        public bool Crypted {get;set;}

        public bool BcpCharMode { get; set; }

        public static ZipIni Load(string path)
        {
            var zipIni = new ZipIni();
            var fileName = Path.Combine(path, INI_FILENAME);
            
            // Compatibilità con zip vecchi < 3.2
            if (File.Exists(fileName))
            {
                var content = File.ReadAllText(fileName);

                // The pattern takes one digit, a dot and one digit after VERSION=, ignoring case.
                // VERSION=3.2 gives 3.2, while VERSION=10.1 does not match and the method throws.
                var m = Regex.Match(content, "VERSION=(?<version>\\d\\.\\d)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if(m.Success)
                {
                    zipIni.Version = m.Groups["version"].Value;
                }
                else
                {
                    throw new System.Exception("Nel file zip.ini la versione non è indicata correttamente");
                }

                m = Regex.Match(content, "CRYPTED=(?<crypted>[0-1])", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if (m.Success)
                {
                    zipIni.Crypted = m.Groups["crypted"].Value == "1";
                }
                else
                {
                    throw new System.Exception("Nel file zip.ini l'uso di crypting non è indicato correttamente");
                }

                // BCPCHARMODE is optional; when it is absent BcpCharMode keeps its default of
                // false.
                m = Regex.Match(content, "BCPCHARMODE=(?<mode>[0-1])", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if (m.Success)
                {
                    zipIni.BcpCharMode = m.Groups["mode"].Value == "1";
                }
                
                return zipIni;
            }

            // A folder without zip.ini yields null rather than an object, so callers must check
            // for null.
            return null;
        }

        public void Save(string path)
        {
            var fileName = Path.Combine(path, INI_FILENAME);

            if (File.Exists(fileName)) File.Delete(fileName);

            var sb = new StringBuilder();
            sb.AppendLine(string.Format("VERSION={0}", this.Version));
            sb.AppendLine(string.Format("CRYPTED={0}", this.Crypted ? "1" : "0"));
            sb.AppendLine(string.Format("BCPCHARMODE={0}", this.BcpCharMode ? "1" : "0"));
            File.WriteAllText(fileName, sb.ToString());
        }
    }
}
