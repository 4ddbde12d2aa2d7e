/*
 * Builds the URL of a numbered file part and hands the request to the shared REST client from
 * RestClientFactory; uploads are refused.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Net.Http;
using UpdateManager;

namespace UpdateManager
{
    public class UpdateManagerRestFileProxy : IBinaryFileProxy
    {
        private string mUrlWitoutPart = "";

        public void DownloadAsync(int partNumber, object proxyParams, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback)
        {
            string url = (proxyParams as UpdateManagerRestFileProxyParams).Url;
            // Part 1 stores the passed Url; later parts ignore the passed Url and reuse the stored
            // one.
            if (partNumber == 1)
                mUrlWitoutPart = url;
            else
                url = mUrlWitoutPart;
            // The part number is appended with no separator, so a stored URL ending in parts/
            // gives parts/3 for part 3.
            url = url + partNumber;
            RestClientFactory.CreateClient().GetAsync(url, callback, exceptionCallback);
        }

        public void UploadAsync(BinaryFileEntity part, object proxyParams, Action callback, Action<Exception> exceptionCallback)
        {
            throw new NotSupportedException();
        }
    }

    public class UpdateManagerRestFileProxyParams
    {
        public UpdateManagerRestFileProxyParams()
        {
        }

        public UpdateManagerRestFileProxyParams(string url, RestFullAction uploadAction)
        {
            Url=url;
            Action=uploadAction;
        }

        public string Url { get; set; }

        public RestFullAction Action { get; set; }
    }
}
