/*
 * Moves server files or folders to and from the client one numbered part at a time. DownloadAsync
 * asks for a part with GetFolder or GetFile, chosen by IsFolder, and deserializes the FileContent
 * string into a BinaryFileEntity. UploadAsync sends a part with SendFile. The manager's EnableWCF
 * is turned on around each server call. ServerFilesProxyArg carries the entity, manager, command
 * and folder flag.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Linq;

namespace Configurator
{
	public class ServerFilesProxy : IBinaryFileProxy
	{
		public void DownloadAsync(int partNumber, object proxyParams, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback)
		{
			var arg = proxyParams as ServerFilesProxyArg;

			arg.Manager.EnableWCF = true;

			// A new part that holds only its number tells the server which piece to send.
			arg.Entity.FilePart = new BinaryFileEntity();
			arg.Entity.FilePart.Part = partNumber;

            // The two branches differ only in the server action they call.
            if (arg.IsFolder)
            {
				var res = arg.ServerCommand.ExecuteAction("GetFolder", arg.Entity) as ResultEntity;
				// A missing result or a missing FileContent is reported through exceptionCallback.
				if (res != null && res.Data.Contains("FileContent"))
				{
					var data = SerializeHelper.DataContractDeserialize(res.Data.Get<string>("FileContent")) as BinaryFileEntity;
					if (data == null)
					{
						// The deserialization failure resets EnableWCF before its callback and
						// returns early.
						arg.Manager.EnableWCF = false;
						exceptionCallback(new Exception("Deserializzazione fallita"));
						return;
					}

					callback(data);
				}
				else
				{
					// This path falls through to the reset at the end, so exceptionCallback runs
					// while EnableWCF is still true.
					exceptionCallback(new Exception("Risposta del server senza contenuto"));
				}
			}
            else
            {
				var res = arg.ServerCommand.ExecuteAction("GetFile", arg.Entity) as ResultEntity;
				// Same checks as the folder branch: the result must exist and must contain
				// FileContent.
				if (res != null && res.Data.Contains("FileContent"))
				{
					var data = SerializeHelper.DataContractDeserialize(res.Data.Get<string>("FileContent")) as BinaryFileEntity;
					if (data == null)
					{
						arg.Manager.EnableWCF = false;
						exceptionCallback(new Exception("Deserializzazione fallita"));
						return;
					}

					callback(data);
				}
				else
				{
					exceptionCallback(new Exception("Risposta del server senza contenuto"));
				}
			}

			// Reached after a successful callback or after a missing-content error.
			arg.Manager.EnableWCF = false;
		}

		public void UploadAsync(BinaryFileEntity part, object proxyParams, Action callback, Action<Exception> exceptionCallback)
		{
			try
			{
				var arg = proxyParams as ServerFilesProxyArg;

				arg.Manager.EnableWCF = true;

				// The uploaded part replaces the entity's FilePart before the entity is sent.
				arg.Entity.FilePart = part;
				arg.ServerCommand.ExecuteAction("SendFile", arg.Entity);

				arg.Manager.EnableWCF = false;
				// The callback runs only after SendFile returns. An exception goes to
				// exceptionCallback instead.
				callback();
			}
			catch (Exception ex)
            {
				exceptionCallback(ex);
            }
		}
	}

	public class ServerFilesProxyArg
    {
		public ServerFilesEntity Entity { get; set; }
		public IUIManager Manager { get; set; }
		public ActionViewCommand ServerCommand { get; set; }
        /// <summary>
        /// When true, downloads use GetFolder instead of GetFile. Uploads do not read it.
        /// </summary>
        public bool IsFolder { get; set; }
    }
}
