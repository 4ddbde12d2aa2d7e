/*
 * Moves BinaryFileEntity parts asynchronously, uploading by entity and downloading by part number;
 * outcomes come back through a success or an exception callback.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public interface IBinaryFileProxy
    {
        void UploadAsync(BinaryFileEntity part, Object proxyParams, Action callback, Action<Exception> exceptionCallback);
        void DownloadAsync(int partNumber, Object proxyParams, Action<BinaryFileEntity> callback, Action<Exception> exceptionCallback);
    }
}
