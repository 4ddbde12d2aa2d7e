/*
 * Packs folders and single files into System.IO.Packaging ZIP packages, and unpacks, filters or
 * lists them. Zip writes a temporary XmlContentInfo.xml into the source folder that records each
 * file's UTC last-write time, adds it to the package and deletes it afterwards. Full Unzip
 * extracts every part and then ApplyXmlContentInfo restores those times and removes the info file,
 * while the filtered Unzip extracts only matching parts and leaves the times as written.
 * IsInsideFolder guards extraction and timestamp updates so that no entry is written or touched
 * outside the destination folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

namespace Pellarex.EstroAF
{
    public static class ZipHelper
    {
        private const string XML_CONTENT_INFO_FILE = "XmlContentInfo.xml";
        
        public static void Zip(string folder, string zipDestination, bool includeSubFolder = true)
        {
            // The trailing backslash makes the Replace calls below produce relative names, e.g.
            // folder "C:\src\" and file "C:\src\a\b.txt" give "a\b.txt".
            if (!folder.EndsWith("\\"))
            {
                folder += "\\";
            }

            List<string> filesToZip=new List<string>();
            var files = Directory.GetFiles(folder);
            filesToZip.AddRange((from a in files select a.Replace(folder, "")).ToList());

            var directories = Directory.GetDirectories(folder);
            // Without subfolders only the top-level files are packed.
            if (includeSubFolder)
            {
                //Scendi nelle sottocartelle
                AppendSubFolder(folder, directories, filesToZip);
            }

            // Must run after the file list is complete, because it records a time for every listed
            // file and then appends its own name to the list.
            GenerateXmlContentInfo(folder, filesToZip);
            try
            {
                using (Package package = Package.Open(zipDestination, FileMode.Create))
                {

                    foreach (var fileSubPath in filesToZip)
                    {
                        Uri fileUri = PackUriHelper.CreatePartUri(new Uri(fileSubPath, UriKind.Relative));
                        // The content type is chosen from the file extension;
                        // CompressionOption.Maximum applies to every part.
                        PackagePart packagePart = package.CreatePart(fileUri, GetContentType(fileSubPath), CompressionOption.Maximum);
                        using (FileStream fileStream = new FileStream(Path.Combine(folder, fileSubPath), FileMode.Open, FileAccess.Read))
                        {
                            fileStream.CopyTo(packagePart.GetStream());
                        }
                    }
                    package.Close();
                }
            }
            finally
            {
                // Runs even when packing fails, so the info file is always removed from the source
                // folder. A folder already holding a file named XmlContentInfo.xml is refused by
                // GenerateXmlContentInfo before this block is reached.
                DeleteXmlContentInfo(folder);
            }

        }

        private static void GenerateXmlContentInfo(string folder, List<string> fileToZip)
        {
            XDocument doc = new XDocument();
            XElement root = new XElement("root");
            doc.Add(root);

            foreach (var item in fileToZip)
            {
                var fileinfo = new FileInfo(Path.Combine(folder, item));
                root.Add(new XElement("file",
                          new XAttribute("name", item),
                          new XAttribute("lastwritetimeutc", fileinfo.LastWriteTimeUtc.ToString("s"))
                ));
            }

            var filePath = Path.Combine(folder, XML_CONTENT_INFO_FILE);
            if (File.Exists(filePath))
            {
                throw new IOException("The folder already contains " + XML_CONTENT_INFO_FILE + ": " + folder);
            }
            doc.Save(filePath);

            // Adding the info file's relative name makes it part of the package so Unzip can
            // restore the times.
            fileToZip.Add(filePath.Replace(folder, ""));
        }

        private static void DeleteXmlContentInfo(string folder)
        {
            var filePath = Path.Combine(folder, XML_CONTENT_INFO_FILE);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        private static void ApplyXmlContentInfo(string destinationDir)
        {
            var xmlContentInfo = Path.Combine(destinationDir, XML_CONTENT_INFO_FILE);

            if (File.Exists(xmlContentInfo))
            {
                var doc = XDocument.Load(xmlContentInfo);

                foreach (var element in doc.Element("root").Elements("file"))
                {
                    // Names are unescaped only when they contain "%20".
                    var fileName = CleanFileName(element.Attribute("name").Value);
                    var lastWriteTimeUtc = DateTime.ParseExact(element.Attribute("lastwritetimeutc").Value, "s", null);
                    var targetPath = Path.Combine(destinationDir, fileName);
                    // Entries that would point outside destinationDir are skipped rather than
                    // touched.
                    if (!IsInsideFolder(destinationDir, targetPath))
                    {
                        continue;
                    }
                    var fileinfo = new FileInfo(targetPath);
                    // The parsed value has no kind, and assigning it to LastWriteTimeUtc treats it
                    // as UTC, matching how it was recorded.
                    fileinfo.LastWriteTimeUtc = lastWriteTimeUtc;
                }

                // Deleted after use so the extracted folder ends up with only the original files.
                File.Delete(xmlContentInfo);
            }
        }

        /// <summary>
        /// Aggiunge ricorsivamente il contenutuo della folder alla lista 
        /// </summary>
        /// <param name="root"></param>
        /// <param name="directories"></param>
        /// <param name="fileList"></param>
        private static void AppendSubFolder(string root, string[] directories, List<string> fileList)
        {
            if (directories.Length > 0)
            {
                foreach (var subDir in directories)
                {

                    var files = Directory.GetFiles(subDir);
                    // Names stay relative to the top-level root, not to subDir, so nested files
                    // keep their full relative path.
                    fileList.AddRange((from a in files select a.Replace(root, "")).ToList());

                    var directories2 = Directory.GetDirectories(subDir);
                    if (directories2.Length > 0)
                    {
                        AppendSubFolder(root, directories2, fileList);
                    }
                }
            }
        }

        /// <summary>
        /// Comprime un file
        /// </summary>
        /// <param name="rootFolder"></param>
        /// <param name="file"></param>
        /// <param name="deleteAfterZip"></param>
        public static void ZipFile(string rootFolder, string file, bool deleteAfterZip = false)
        {
            // Does nothing when the file does not exist.
            FileInfo fi = new FileInfo(file);
            if (fi.Exists)
            {
                // The package is written next to the file with a .zip extension, e.g.
                // "C:\r\x\f.txt" becomes "C:\r\x\f.zip".
                using (Package package =
                  Package.Open(Path.ChangeExtension(fi.FullName, ".zip"), FileMode.Create))
                {

                    // The part name is the file path relative to rootFolder, so "C:\r\x\f.txt"
                    // with root "C:\r\" is stored as "x\f.txt".
                    Uri fileUri = PackUriHelper.CreatePartUri(new Uri(file.Replace(rootFolder, ""), UriKind.Relative));
                    PackagePart packagePart = package.CreatePart(fileUri, GetContentType(file), CompressionOption.Maximum);
                    using (FileStream fileStream = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read))
                    {
                        fileStream.CopyTo(packagePart.GetStream());
                    }
                    package.Close();
                    if (deleteAfterZip)
                    {
                        // The source file is deleted only after the package has been closed, so a
                        // failed pack leaves it in place.
                        fi.Delete();
                    }
                }
            }
        }

        public static void Unzip(string zipFile, string destinationDir)
        {

            if (!Directory.Exists(destinationDir))
            {
                // Missing destination folders, including parents, are created before extraction.
                Directory.CreateDirectory(destinationDir);
            }

            var fileDate = GetFileDate(zipFile);

            using (Package package = Package.Open(zipFile, FileMode.Open, FileAccess.Read))
            {
                // Parts are materialized into a list before extracting each one by its Uri.
                foreach (var part in package.GetParts().Select(a => new { ContentType = a.ContentType, Uri = a.Uri, CompressionOption = a.CompressionOption }).ToList())
                {
                    Extract(package.GetPart(part.Uri), destinationDir, fileDate);
                }
                package.Close();
            }

            // Runs after the package is closed so every extracted file exists before its time is
            // restored.
            ApplyXmlContentInfo(destinationDir);
        }

        public static void Unzip(string zipFile, string destinationDir, string filter)
        {

            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }

            var fileDate = GetFileDate(zipFile);

            using (Package package = Package.Open(zipFile, FileMode.Open, FileAccess.Read))
            {
                // The filter's dots are escaped and the pattern is anchored at the end, so ".xml"
                // becomes "\.xml$" and selects parts whose Uri ends in .xml, ignoring case.
                foreach (var part in package.GetParts().Select(a => new { ContentType = a.ContentType, Uri = a.Uri, CompressionOption = a.CompressionOption }).ToList().Where(a => System.Text.RegularExpressions.Regex.IsMatch(a.Uri.OriginalString.ToLower(), filter.Replace(".", "\\.") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)))
                {
                    Extract(package.GetPart(part.Uri), destinationDir, fileDate);
                }
                package.Close();
            }

        }

        private static DateTime GetFileDate(string zipFile)
        {
            FileInfo fileInfo = new FileInfo(zipFile);
            // The ZIP file's local last-write time is handed to Extract for each part.
            return fileInfo.LastWriteTime;
        }

        public static string[] List(string zipFile)
        {
            using (Package package = Package.Open(zipFile, FileMode.Open, FileAccess.Read))
            {
                // Returns the part Uris as stored in the package, still escaped and with forward
                // slashes.
                var list = package.GetParts().Select(a => a.Uri.OriginalString).ToList();
                package.Close();
                return list.ToArray();
            }
        }

        /// <summary>
        /// Estrae un file
        /// </summary>
        /// <param name="part"></param>
        /// <param name="destinationDir"></param>
        private static void Extract(PackagePart part, string destinationDir, DateTime fileDate)
        {
            Stream stream = part.GetStream();
            // Get the name of the file, relative directory path respectively
            string[] directoryName = Uri.UnescapeDataString(part.Uri.OriginalString).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // The unescaped Uri is split on '/' and rejoined with the platform separator, e.g.
            // "/bin/a%20b.dll" becomes "bin\a b.dll"; an entry resolving outside destinationDir
            // aborts extraction with InvalidDataException.
            if (!IsInsideFolder(destinationDir, Path.Combine(destinationDir, string.Join(Convert.ToString(Path.DirectorySeparatorChar), directoryName))))
            {
                throw new InvalidDataException("Invalid entry path: " + part.Uri.OriginalString);
            }
            //Crea la subfolder se serve
            if (directoryName.Length > 1)
            {
                // Each intermediate folder is checked and created in turn, so nested entries get
                // their directory tree before the file is written.
                string temp = destinationDir;
                for (int i = 0; i < (directoryName.Length - 1); i++)
                {
                    temp = Path.Combine(temp, directoryName[i]);
                    if (!IsInsideFolder(destinationDir, temp))
                    {
                        throw new InvalidDataException("Invalid entry path: " + part.Uri.OriginalString);
                    }
                    if (!Directory.Exists(temp))
                    {
                        Directory.CreateDirectory(temp);
                    }

                }
            }
            var fileName = string.Join(Convert.ToString(Path.DirectorySeparatorChar), directoryName);
            fileName = Path.Combine(destinationDir, fileName);

            using (Stream source = part.GetStream(FileMode.Open, FileAccess.Read))
            {

                // File.Create overwrites an existing file of the same name.
                FileStream target = System.IO.File.Create(fileName);
                source.CopyTo(target);
                target.Flush();
                target.Close();
            }


        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty folder means the current directory.
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling such as "C:\destination" from matching
                // root "C:\dest".
                root += Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves ".." first, so "C:\dest\..\x" becomes "C:\x" and fails the
            // prefix test.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static string CleanFileName(string fileName)
        {
            var retFile = fileName;
            if (retFile.Contains("%20"))
            {
                retFile = Uri.UnescapeDataString(retFile);
            }
            return retFile;
        }

        /// <summary>
        /// Copia da uno stream all'altro
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private static void CopyStream(Stream source, Stream target)
        {
            const int bufSize = 0x1000;
            byte[] buf = new byte[bufSize];
            int bytesRead = 0;
            // Copies in 4096-byte blocks until Read returns 0.
            while ((bytesRead = source.Read(buf, 0, bufSize)) > 0)
                target.Write(buf, 0, bytesRead);
        }

        /// <summary>
        /// Ricava il content type dall'estensione
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private static string GetContentType(string file)
        {
            FileInfo fi = new FileInfo(file);

            // Matching is case-insensitive; any extension not listed, including none, is treated
            // as text/plain.
            switch (fi.Extension.ToLower())
            {
                case ".xml":
                case ".xsl":
                case ".config":
                    return "text/xml";
                case ".dll":
                case ".exe":
                    return "application/octet-stream";
                case ".zip":
                    return "application/zip";
                case ".pdf":
                    return "application/pdf";
                default:
                    return "text/plain";
            }
        }
    }
}
