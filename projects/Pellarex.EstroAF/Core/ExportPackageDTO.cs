/*
 * Carries a package's tenant id, server zip path, item and root lists, and messages. The lists are
 * created with the object, so callers can add to them without a null check.
 */
namespace Pellarex.EstroAF.Core
{
    public class ExportPackageDTO
    {
        public int IDTenant { get; set; }
        public string ZipFileOnServer { get; set; }
        public ObservableList<SDKItemEntity> SDKItems = new ObservableList<SDKItemEntity>();
        public ObservableList<SDKRootEntity> SDKRoots = new ObservableList<SDKRootEntity>();

        public ObservableList<SDKItemEntity> Children = new ObservableList<SDKItemEntity>();
        public MessageList Messages = new MessageList();


        public ExportPackageDTO()
        {
        }
    }
}
