/*
 * Downloads one numbered part of a binary file over HTTP and reports the parsed BinaryFileEntity,
 * or any failure, through the two callbacks; uploading is refused with NotSupportedException.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Net;
using System.Net.Http;

namespace UpdateManager
{
    public class RestBinaryFileProxy : IBinaryFileProxy
    {
        /// <summary>
        /// Base URL remembered from the part-1 request; later parts reuse it, so a download must
        /// start at part 1 on the same instance.
        /// </summary>
        private string mUrlWitoutPart = "";

        public void DownloadAsync(int partNumber, object proxyParams, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                RestBinaryFileParams proxyParam = proxyParams as RestBinaryFileParams;
                var url = mUrlWitoutPart;
                if (partNumber == 1)
                    mUrlWitoutPart = proxyParam.Url;

                // For example, a base of list?id=7 and part 3 gives list?id=7&part=3.
                url = mUrlWitoutPart + "&part=" + partNumber;
                var client = new HttpClient()
                {
                    Timeout = TimeSpan.FromSeconds(proxyParam.Timeout)
                };
                client.GetAsync(url).ContinueWith((resp) =>
                {
                    try
                    {
                        // Reading Result on a faulted or cancelled task throws, so timeouts and
                        // network errors land in the catch below; any status other than 200 is
                        // reported as an error.
                        if (resp.Result.StatusCode == HttpStatusCode.OK)
                        {
                            callback(HttpClientHelper.Get<BinaryFileEntity>(resp.Result));
                        }
                        else
                        {
                            exceptionCallback(new Exception("Nessun contenuto ricevuto dal server: " + resp.Result.StatusCode));
                        }
                    }
                    catch (Exception e)
                    {
                        exceptionCallback(e);
                    }
                });
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }


        public void UploadAsync(BinaryFileEntity part, object proxyParams, Action callback, Action<Exception> exceptionCallback)
        {
            throw new NotSupportedException("Non posso mai fare l'upload dall'UpdateManager...");
        }
    }

    public class RestBinaryFileParams
    {
        public string Url { get; set; }

        public int Timeout { get; set; }
    }
}
