/*
 * Thin front for free-document folders and files. Each call is forwarded to one FreeDocumentEngine
 * created when the service is constructed.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Services
{
    public class FreeDocumentService
    {
        /// <summary>
        /// Created once in the constructor and shared by every call on this service instance.
        /// </summary>
        private Pellarex.EstroAF.Engines.FreeDocumentEngine engine { get; set; }

        public FreeDocumentService()
        {
            engine = new Engines.FreeDocumentEngine();
        }

        public List<FreeDocumentBaseEntity> GetFreeDocuments(FreeDocumentParamsEntity param)
        {
            return engine.GetFreeDocuments(param);
        }

        public List<FreeDocumentBaseEntity> GetSearchFreeDocument(FreeDocumentParamsEntity param)
        {
            return engine.GetSearchFreeDocument(param);
        }

        public FreeDocumentUpdateEntity ReadFolderPK(int id)
        {
            return engine.ReadFolderPK(id);
        }

        public FreeDocumentUpdateEntity NewFolder(string parent)
        {
            return engine.NewFolder(parent);
        }

        public ResultEntity UpdateNewFolder(FreeDocumentUpdateEntity entity)
        {
            return engine.UpdateNewFolder(entity);
        }

        /// <summary>
        /// The chunk file path is handed to the engine unchanged; this layer reads and checks
        /// nothing.
        /// </summary>
        public ResultEntity UploadLargeFile(Core.FreeDocumentUpdateEntity entity, Core.BinaryFileEntity binaryFile, string chunkFilePath)
        {
            return engine.UploadLargeFile(entity, binaryFile, chunkFilePath);

        }

        /// <summary>
        /// Part and chuckSize are forwarded as given, so any range checking rests with the engine.
        /// </summary>
        public BinaryFileEntity DownloadLargeFile(int Id, int part, int chuckSize)
        {
            return engine.DownloadLargeFile(Id, part, chuckSize);
        }


        public FreeDocumentConfigEntity GetConfig()
        {
           return engine.GetConfig();
        }
    }
}
