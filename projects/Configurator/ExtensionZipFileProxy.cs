/*
 * Moves an export archive between client and server one numbered part at a time. DownloadAsync
 * asks the server for a part with GetFile and deserializes its FileContent string into a
 * BinaryFileEntity. UploadAsync sends a part with SendFile. Both switch the manager's EnableWCF on
 * around the server call and off again before reporting the result. ExtensionZipProxyArg carries
 * the entity, manager and command that both methods need.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Configurator
{
	public class ExtensionZipFileProxy : IBinaryFileProxy
	{
		public void DownloadAsync(int partNumber, object proxyParams, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback)
		{
			var arg = proxyParams as ExtensionZipProxyArg;

			arg.Manager.EnableWCF = true;

			// A new part that holds only the requested number tells the server which piece to
			// return.
			arg.Entity.FilePart = new BinaryFileEntity();
			arg.Entity.FilePart.Part = partNumber;

			var res = arg.ServerCommand.ExecuteAction("GetFile", arg.Entity) as ResultEntity;
			// With no result or no FileContent, the exception callback runs.
			if (res != null && res.Data.Contains("FileContent"))
			{
				var data = SerializeHelper.DataContractDeserialize(res.Data.Get<string>("FileContent")) as BinaryFileEntity;
				if (data == null)
				{
					arg.Manager.EnableWCF = false;
					// EnableWCF is reset before each failure callback, so the callback never runs
					// with it still on.
					exceptionCallback(new Exception("Deserializzazione fallita"));
					return;
				}

				callback(data);
			}
			else
			{
				arg.Manager.EnableWCF = false;
				exceptionCallback(new Exception("Nessun contenuto ricevuto dal server"));
				return;
			}

			// Reached only after a successful callback; both failure paths have already returned.
			arg.Manager.EnableWCF = false;
		}

		public void UploadAsync(BinaryFileEntity part, object proxyParams, Action callback, Action<Exception> exceptionCallback)
		{
			try
			{
				var arg = proxyParams as ExtensionZipProxyArg;

				arg.Manager.EnableWCF = true;

				// The part travels inside the export entity, so the entity's previous FilePart is
				// replaced.
				arg.Entity.FilePart = part;
				arg.ServerCommand.ExecuteAction("SendFile", arg.Entity);

				arg.Manager.EnableWCF = false;
				// The success callback runs only after SendFile returns without throwing. Any
				// exception from the call goes to exceptionCallback instead.
				callback();
			}
			catch (Exception ex)
			{
				exceptionCallback(ex);
			}
		}
	}

	public class ExtensionZipProxyArg
	{
		public ExportSDKEntity Entity { get; set; }
		public IUIManager Manager { get; set; }
		public ActionViewCommand ServerCommand { get; set; }
	}
}
