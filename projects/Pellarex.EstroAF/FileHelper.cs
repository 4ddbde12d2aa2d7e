using System;
using System.IO;
using System.Linq;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// File names and file attributes.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// True when the name holds no character that a file name cannot have. Null or empty
        /// counts as valid.
        /// </summary>
        public static bool IsValidName(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return true;
            }

            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }

        /// <summary>
        /// The name without the characters that a file name cannot have, e.g. "report:1" gives
        /// "report1".
        /// </summary>
        public static string RemoveForbiddenCharacters(this string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            char[] invalidChars = Path.GetInvalidFileNameChars();
            return new string(fileName.Where(c => !invalidChars.Contains(c)).ToArray());
        }

        /// <summary>
        /// Clears the read-only flag of the file and tells whether it was set, so that the caller
        /// can set it again with <see cref="SetAttributeReadonly"/>.
        /// </summary>
        public static bool RemoveReadonlyAttributeIfSet(string filePath)
        {
            FileAttributes attributes = File.GetAttributes(filePath);
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                File.SetAttributes(filePath, attributes & ~FileAttributes.ReadOnly);
                return true;
            }

            return false;
        }

        public static void SetAttributeReadonly(string filePath)
        {
            File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.ReadOnly);
        }
    }
}
