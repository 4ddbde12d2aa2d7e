/*
 * Stores a SQL text on a PagedData in packed form and reads it back. SetCustomSource UTF-8 encodes
 * the text, gzips it, Base64-encodes the bytes, encrypts that string with
 * CryptHelper.EncryptStringAES and assigns it to IPagedData.CustomSource. GetCustomSource undoes
 * these steps in reverse order: decrypt, Base64-decode, gunzip, UTF-8 decode. Both methods must
 * use the same key, or decryption of the stored value cannot succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.IO;
using System.Security.Cryptography;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pellarex.EstroAF.Core
{
    public static class PagedDataExtensions
    {
        public static void SetCustomSource(this PagedData instance, string customSql)
        {
            string key = "CUSTOM_SOURCE_KEY_PLACEHOLDER";
            MemoryStream memStreamCompress = new MemoryStream(Encoding.UTF8.GetBytes(customSql));
            MemoryStream memStreamResult = new MemoryStream();
            byte[] result = new byte[0];
            using (GZipStream gZipStream = new GZipStream(memStreamResult, CompressionMode.Compress))
            {
                memStreamCompress.CopyTo(gZipStream);
                memStreamCompress.Flush();
                memStreamCompress.Close();
                gZipStream.Flush();
                // Closing the gzip stream writes its final block and footer, so the buffer is
                // complete before it is copied; this close also closes memStreamResult, and
                // MemoryStream.ToArray still returns the data afterwards.
                gZipStream.Close();

                result = memStreamResult.ToArray();
            }
            memStreamResult.Close();
            memStreamResult.Dispose();

            ((IPagedData)instance).CustomSource = CryptHelper.EncryptStringAES(Convert.ToBase64String(result), key);
        }


        public static string GetCustomSource(this PagedData instance)
        {
            string key = "CUSTOM_SOURCE_KEY_PLACEHOLDER";

            // Nothing stored (null or empty) yields null rather than an empty string.
            if (String.IsNullOrEmpty(((IPagedData)instance).CustomSource))
                return null;

            MemoryStream memStream = new MemoryStream(Convert.FromBase64String(CryptHelper.DecryptStringAES(((IPagedData)instance).CustomSource, key)));
            MemoryStream memStreamResult = new MemoryStream();
            byte[] result = new byte[1024];
            using (GZipStream gzipStream = new GZipStream(memStream, CompressionMode.Decompress))
            {
                gzipStream.CopyTo(memStreamResult);
                gzipStream.Flush();
                gzipStream.Close();

                result = memStreamResult.ToArray();
                memStreamResult.Close();
                memStreamResult.Dispose();
                gzipStream.Close();
            }
            
            // Decodes as UTF-8, the same encoding SetCustomSource used.
            return Encoding.UTF8.GetString(result);
        }
    }
}
