/*
 * Encrypts or decrypts, file by file, the text files of a folder and of its direct subfolders into
 * a new destination folder. Each file's content is read as text in the encoding reported by
 * TextFileHelper.GetEncoding and passed through CryptHelper with the fixed key. The output is
 * written under the same name and in the same encoding. Both directions first delete the whole
 * destination folder, so each run leaves only the fresh output. Only the top level and one level
 * of subfolders are visited; deeper folders are not copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    public static class CryptFolderHelper
    {
        /// <summary>
        /// Chiave utilizzata per il criptaggio/decriptaggio
        /// </summary>
        private const string KEY = "<encryption-key>";

        #region Crypt methods
        /// <summary>
        /// Procedura di criptaggio di tutti i file della cartella di input (eventualmente con estensione speficifica)
        /// </summary>
        /// <param name="sourcefolder">Cartella di origine da criptare</param>
        /// <param name="destFolder">Cartella di destinazione dei file criptati</param>
        /// <param name="includeFolderList">lista stringa contenente le sottocartelle di origine da includere nel criptaggio come contenente stringa (ad esempio "p" per includere cartelle "plugin" e "plugins)"</param>
        /// <param name="includeExt">lista di estensioni di file da includere nel criptaggio (estensioni devono essere separate da un punto e virgola ".aspx;.js")</param>
        public static void Crypt(string sourcefolder, string destFolder, string includeFolderList = "", string includeExt = "", string excludePattern = "")
        {
            // Only the immediate subfolders are listed, with no recursion.
            List<string> folders = Directory.GetDirectories(sourcefolder).ToList();
            // An existing destination is removed with all its contents, so anything already stored
            // there is lost.
            if (Directory.Exists(destFolder))
                Directory.Delete(destFolder, true);
            Directory.CreateDirectory(destFolder);

            foreach (string folder in folders)
            {
                string subFolderName = Path.GetFileName(folder);
                // The match is a plain substring test in both directions. With includeFolderList
                // "p", subfolder "plugins" passes because the name contains "p". With
                // "plugins;bin", subfolder "bin" passes because the list contains "bin".
                if (string.IsNullOrEmpty(includeFolderList) || includeFolderList.Contains(subFolderName) || subFolderName.Contains(includeFolderList))
                {
                    //copia la cartella nel destination folder.
                    string destSubFolder = Path.Combine(destFolder, subFolderName);
                    // Each subfolder is created only if it passes the filter, so excluded
                    // subfolders do not appear in the destination at all.
                    Directory.CreateDirectory(destSubFolder);

                    ProcessFolderFiles(folder, destSubFolder, includeExt, excludePattern);
                }
            }
            //procedura per processare i file nella root folder
            //i file che andrebbero esclusi dalla directory corrente vengono esclusi dall'exclude pattern nel processo di criptaggio generale
            ProcessFolderFiles(sourcefolder, destFolder, includeExt, excludePattern);
        }


        private static void ProcessFolderFiles(string subFolderName, string destFolderName, string includeExt, string excludePattern)
        {
            string[] excludedFiles = new string[] { };
            if (!string.IsNullOrEmpty(excludePattern))
            {
                // excludePattern is a Directory.GetFiles search pattern such as "*.config". It is
                // applied to this folder only, and matches are compared by full path with the
                // files listed below.
                excludedFiles = Directory.GetFiles(subFolderName, excludePattern);
            }
            string[] files = Directory.GetFiles(subFolderName);
            foreach (string fullFileName in files)
            {
                if (!excludedFiles.Contains(fullFileName))
                {
                    string name = Path.GetFileName(fullFileName);
                    string ext = Path.GetExtension(fullFileName);
                    // The extension is matched by substring against includeExt. With ".aspx;.js",
                    // a file ending in ".js" passes. A file with no extension has an empty
                    // extension, which every string contains, so it also passes.
                    if ((string.IsNullOrEmpty(includeExt)) || (includeExt.Contains(ext)))
                    {
                        Encoding encoding = TextFileHelper.GetEncoding(fullFileName);
                        string content = File.ReadAllText(fullFileName, encoding);
                        // The encrypted text is written with the source file's encoding, so
                        // Decrypt can detect the same encoding when it reads the file back.
                        File.WriteAllText(Path.Combine(destFolderName, name), CryptHelper.EncryptStringAES(content, KEY), encoding);
                    }
                }
            }

        }
        #endregion

        #region Decrypt methods
        /// <summary>
        /// Procedura di decriptaggio dei file criptati nella cartella di input
        /// </summary>
        /// <param name="sourcefolder">cartella dei file criptati da decriptare</param>
        /// <param name="destFolder">Cartella di destinazione</param>
        public static void Decrypt(string sourcefolder, string destFolder)
        {
            List<string> folders = Directory.GetDirectories(sourcefolder).ToList();
            if (Directory.Exists(destFolder))
                Directory.Delete(destFolder, true);
            Directory.CreateDirectory(destFolder);
            foreach (string folder in folders)
            {
                string subFolderName = Path.GetFileName(folder);
                string destSubFolder = Path.Combine(destFolder, subFolderName);
                Directory.CreateDirectory(destSubFolder);
                DecriptFilesInFolder(folder, destSubFolder);
            }
            DecriptFilesInFolder(sourcefolder, destFolder);
        }

        /// <summary>
        /// Decrypts a single string with the same key that Crypt uses, so content produced by Crypt
        /// can be read without writing it to disk.
        /// </summary>
        public static string Decrypt(string content)
        {
            return CryptHelper.DecryptStringAES(content, KEY);
        }
        private static void DecriptFilesInFolder(string subFolderName, string destFolderName)
        {
            string[] files = Directory.GetFiles(subFolderName);
            foreach (string fullFileName in files)
            {
                string name = Path.GetFileName(fullFileName);
                Encoding encoding = TextFileHelper.GetEncoding(fullFileName);
                string content = File.ReadAllText(fullFileName, encoding);
                // Each file must hold text produced by Crypt with this key; CryptHelper receives
                // any other content as it is.
                File.WriteAllText(Path.Combine(destFolderName, name), Decrypt(content), encoding);
            }
        } 
        #endregion
    }
}
