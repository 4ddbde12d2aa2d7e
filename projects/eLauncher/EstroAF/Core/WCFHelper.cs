/*
 * Wraps calls to the support service proxy for setup. One call opens a session and routes it to a
 * cloud id, and the others fetch file lists or a binary file entity. Each method builds its own
 * SupportServiceProxy with an uncancellable token and gives it the caller's exception callback.
 * String results arrive as XML and go through DataContractDeserialize before reaching the caller's
 * callback.
 */
using Pellarex.EstroAF.Proxy;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Pellarex.EstroAF.Core
{
    public static class WCFHelper
    {
        /// <summary>
        /// Sends the connection mode as its enum name. The service reports back the mode actually
        /// used, and that name is parsed into entity.ConnectionMode, so it must match a
        /// ConnectionMode member or Enum.Parse throws.
        /// </summary>
        public static void InitSessionAgentAsync(SetupEntity entity, Action callback, Action<Exception> exceptionCallback)
        {
            var proxy = new SupportServiceProxy(System.Threading.CancellationToken.None, exceptionCallback);
            proxy.InitSessionAgent(entity.ConnectionMode.ToString(), entity.WebSiteUrl, entity.Timeout,
            (usedConnectionMode) =>
            {
                entity.ConnectionMode = (ConnectionMode)Enum.Parse(typeof(ConnectionMode), usedConnectionMode);
            }, exceptionCallback, null, exceptionCallback, false);
            proxy.RouteApplication(entity.IDCloud);
            callback();
        }

        public static void GetAllFileEntries4Async(ClientTypeEnum clientType, Action<List<FileEntry>> callback,
            Action<Exception> exceptionCallback)
        {
            var proxy = new SupportServiceProxy(System.Threading.CancellationToken.None, exceptionCallback);
            proxy.GetSetupFileEntries4Async(clientType, (buffer) =>
            {
                callback(DataContractDeserialize<List<FileEntry>>(buffer));
            });
        }

        public static void GetAllPrivateCloudFileEntries4Async(SetupClientInfo clientInfo, Action<List<FileEntry>> callback,
            Action<Exception> exceptionCallback)
        {
            var proxy = new SupportServiceProxy(System.Threading.CancellationToken.None, exceptionCallback);
            proxy.GetClientFileEntries4Async(clientInfo, (buffer) =>
            {
                callback(DataContractDeserialize<List<FileEntry>>(buffer));
            });
        }

        public static void GetBinaryFileEntity4Async(FileEntry entry, int part, Action<BinaryFileEntity> callback,
            Action<Exception> exceptionCallback )
        { 
            var proxy = new SupportServiceProxy(System.Threading.CancellationToken.None, exceptionCallback);
			proxy.GetBinaryFileEntity4Async(entry, part, (buffer) =>
			{
				callback(DataContractDeserialize<BinaryFileEntity>(buffer));
			});
        }

        /// <summary>
        /// Same as the overload above, but idCloud is also passed to the proxy along with the entry
        /// and part.
        /// </summary>
        public static void GetBinaryFileEntity4Async(int idCloud, FileEntry entry, int part, Action<BinaryFileEntity> callback, 
			Action<Exception> exceptionCallback)
		{
            var proxy = new SupportServiceProxy(System.Threading.CancellationToken.None, exceptionCallback);
            proxy.GetBinaryFileEntity4Async(idCloud, entry, part, (buffer) =>
			{
				callback(DataContractDeserialize<BinaryFileEntity>(buffer));
			});
		}

        /// <summary>
        /// Reads a DataContract XML string into T. On null or empty input it returns default(T), so
        /// the list callbacks may receive null rather than an empty list.
        /// </summary>
        private static T DataContractDeserialize<T>(string buffer)
        {
			if (!string.IsNullOrEmpty(buffer))
			{
				var s = new DataContractSerializer(typeof(T));
                var reader = XmlReader.Create(new StringReader(buffer));
				return (T)s.ReadObject(reader);
			}
			return default;
		}
    }
}
