/*
 * Fetches one numbered part of a cloud backup zip from the server; upload is not supported and
 * throws. DownloadAsync takes its command, entity and UI manager from a CloudBackupZipProxyArg
 * passed as untyped params. It switches Manager.EnableWCF on for the exchange, runs the "GetFile"
 * server action and turns the "FileContent" string of the result back into a BinaryFileEntity.
 * Despite its name it runs synchronously and reports through one of the two callbacks, turning
 * EnableWCF off before the error callback and right after the success one.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;

namespace Configurator
{
    public class CloudBackupZipProxy : IBinaryFileProxy
    {
        public void DownloadAsync(int partNumber, object proxyParams, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback)
        {
            CloudBackupZipProxyArg arg = proxyParams as CloudBackupZipProxyArg;
            arg.Manager.EnableWCF = true;

            // Replacing FilePart on the shared entity means each request carries only the part
            // number asked for in this call.
            arg.Entity.FilePart = new BinaryFileEntity();
            arg.Entity.FilePart.Part = partNumber;
            // If the result is null or has no FileContent, the exception callback runs.
            ResultEntity e;
            try
            {
                e = arg.ServerCommand.ExecuteAction("GetFile", arg.Entity);
            }
            catch (Exception ex)
            {
                arg.Manager.EnableWCF = false;
                exceptionCallback(ex);
                return;
            }
            if (e != null)
            {
                if (e.Data.Contains("FileContent"))
                {
                    BinaryFileEntity result;
                    try
                    {
                        result = SerializeHelper.DataContractDeserialize(e.Data.Get<string>("FileContent")) as BinaryFileEntity;
                    }
                    catch (Exception ex)
                    {
                        arg.Manager.EnableWCF = false;
                        exceptionCallback(ex);
                        return;
                    }
                    if (result == null)
                    {
                        arg.Manager.EnableWCF = false;
                        exceptionCallback(new Exception("Deserializzazione fallita"));
                        return;
                    }
                    // The success callback runs while EnableWCF is still true; it is reset only
                    // once the callback returns.
                    callback(result);
                    arg.Manager.EnableWCF = false;
                    return;
                }
            }

            arg.Manager.EnableWCF = false;
            exceptionCallback(new Exception("Nessun contenuto ricevuto dal server"));
        }

        public void UploadAsync(BinaryFileEntity part, object proxyParams, Action callback, Action<Exception> exceptionCallback)
        {
            throw new NotImplementedException("E' possibile effettuare il solo Download");
        }

    }

    public class CloudBackupZipProxyArg
    {
        public ActionViewCommand ServerCommand { get; set; }

        public CloudBackupZipEntity Entity { get; set; }

        public IUIManager Manager { get; set; }
    }
}
