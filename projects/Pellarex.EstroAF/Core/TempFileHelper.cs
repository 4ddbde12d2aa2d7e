using System;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// File temporanei: unique names in the user's temp folder, and cleanup of the DMS cache
    /// (LocalApplicationData\&lt;product&gt;\DMS\Temp) where downloaded documents are kept.
    /// </summary>
    public static class TempFileHelper
    {
        /// <summary>
        /// Nome univoco di un file temporaneo con l'estensione data (e.g. ".xlsx"). The file is not
        /// created.
        /// </summary>
        public static string GetTempFileName(string extension)
        {
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// Svuota la cache DMS del prodotto in uso. Files still open elsewhere are left in place.
        /// Nothing happens without a context that carries the license product.
        /// </summary>
        public static void EraseDMSLocations()
        {
            var context = UserContext.Current;
            if (context == null || context.License == null || string.IsNullOrEmpty(context.License.Product))
            {
                return;
            }

            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), context.License.Product, "DMS", "Temp");
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                try
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
