/*
 * Lets scripts move file contents as Base64 text: ReadFile encodes a whole file, and WriteFile
 * decodes text into a file.
 */
using System;
using System.Dynamic;
using Microsoft.ClearScript;
using System.IO;

namespace Pellarex.EstroAF.VBScript
{
    public class Base64Proxy
    {
        public string ReadFile(string path)
        {
            byte[] imageBytes = File.ReadAllBytes(path);
            return Convert.ToBase64String(imageBytes);
        }
        public void WriteFile(string filePath, string fileBase64)
        {
            // Invalid Base64 throws before the file is touched; valid input creates or overwrites
            // the file.
            byte[] imageBytes = Convert.FromBase64String(fileBase64);
            File.WriteAllBytes(filePath, imageBytes);
        }
    }
}
