/*
 * Uploads data-import parts to the server through the "SendFile" action; DownloadAsync only
 * throws. UploadAsync reads its command, entity and manager from a CloudImportDataProxyArg and
 * keeps EnableWCF on while the action runs. It then signals success through callback, and
 * exceptions from any step, callback included, are passed to exceptionCallback.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;

namespace Configurator
{
    public class CloudImportDataProxy : IBinaryFileProxy
    {
        public void DownloadAsync(int partNumber, object proxyParams, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback)
        {
            throw new NotImplementedException("E' possibile effettuare il solo Upload");
        }

        public void UploadAsync(BinaryFileEntity part, object proxyParams, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                CloudImportDataProxyArg arg = proxyParams as CloudImportDataProxyArg;
                arg.Manager.EnableWCF = true;
                arg.Entity.FilePart = part;
                ResultEntity e = arg.ServerCommand.ExecuteAction("SendFile", arg.Entity);
                if (e != null)
                {
                    // Saving ServerTMPDirectory on the entity carries it into the request for the
                    // following part; when the server returns null the old value stays.
                    arg.Entity.ServerTMPDirectory = e.Data.Get<string>("ServerTMPDirectory");
                }

                arg.Manager.EnableWCF = false;
                callback();
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }
    }


    public class CloudImportDataProxyArg
    {
        public ActionViewCommand ServerCommand { get; set; }

        public CloudImportDataEntity Entity { get; set; }

        public IUIManager Manager { get; set; }
    }
}
