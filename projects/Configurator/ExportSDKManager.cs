/*
 * Drives an SDK export screen. Once data loads it shows the children of the first root, if any,
 * and each root picked in the list box refilters those children. On Save the server builds a
 * customization zip from the entity. When that call reports no errors and returns a server zip
 * name, the zip is downloaded to the client and the user is told the export is done. Select All
 * and Deselect All set the selection flag on every SDK item at once.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Linq;
using System.IO;
using System.Threading;
using Pellarex.EstroAF;

namespace Configurator
{
    public class ExportSDKManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit, so it is null until then. It runs the server action and is also
        /// passed to the download proxy through ExtensionZipProxyArg.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        public ListBoxControlDescriptor RootElementsControlDescriptor { get; protected set; }
        public ExportSDKEntity Entity
        {
            get
            {
                return (ExportSDKEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ActionViewCommand>();
            // Roots come from the loaded entity, so the user can neither add nor remove them here;
            // the list is only used to pick which root's children to show.
            RootElementsControlDescriptor.AllowAddNew = false;
            RootElementsControlDescriptor.AllowDelete = false;
            RootElementsControlDescriptor.CurrentPositionChanged = new Action<CurrentPositionArg>(this.OnRootElementSelected);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The guard skips filtering when there are no roots, so Children keeps whatever the
            // entity loaded with.
            if (Entity.SDKRoots.Count > 0)
            {
                FilterChildren(Entity.SDKRoots[0]);
            }
            ClientCommand.CustomCommand("EnableSetAndSave");
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Execute":
                    return true;
                case "SelectAll":
                case "DeselectAll":
                    // Both bulk selection actions stay disabled until there is at least one SDK
                    // item to change.
                    return Entity.SDKItems.Count > 0;
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Save":
                    var result = mServerCommand.ExecuteAction("GenerateCustomizationZip", Entity);
                    // Both checks must pass: an error-free result without a ZipFileOnServer value
                    // means no file was produced, so nothing is downloaded and no message is
                    // shown.
                    if (!result.MessageList.HasErrors && !string.IsNullOrEmpty(Entity.ZipFileOnServer))
                    {
                        DownloadZipFile();
                        ClientCommand.ShowUserMessage(new TextItem("Esportazione terminata", -1));
                        // The local path is cleared after the download, so a later Save cannot
                        // reuse the previous target file.
                        Entity.ZipLocalFullPath = null;
                        // After a successful export every item is marked selected again, the same
                        // state Select All produces.
                        Entity.SDKItems.ToList().ForEach(a => a.IsSelected = TempTableColumnIsSelected.Selected);
                    }
                    break;
                case "SelectAll":
                    Entity.SDKItems.ToList().ForEach(a => a.IsSelected = TempTableColumnIsSelected.Selected);
                    break;
                case "DeselectAll":
                    Entity.SDKItems.ToList().ForEach(a => a.IsSelected = TempTableColumnIsSelected.Unselected);
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        private void OnRootElementSelected(CurrentPositionArg arg)
        {
            var name = (arg.CurrentItem as SDKRootEntity);
            if (name != null)
            {
                FilterChildren(name);
            }
        }

        private void FilterChildren(SDKRootEntity parent)
        {
            // An item belongs to a root only when both its Root matches the root's ElementName and
            // its ItemType matches; for example, two roots with the same name but different types
            // show different children.
            var filteredData = Entity.SDKItems.Where(a => a.Root == parent.ElementName && a.ItemType == parent.ItemType);
            // A new list sorted by Name replaces Children each time rather than being edited in
            // place.
            Entity.Children = new ObservableList<SDKItemEntity>(filteredData.OrderBy(a => a.Name));
        }

        private void DownloadZipFile()
        {
            var localFullPath = Entity.ZipLocalFullPath;
            if (!string.IsNullOrEmpty(localFullPath))
            {
                var fileName = Path.GetFileName(localFullPath);
                // Manual reset wait handle, unsignalled at first. The wait below keeps
                // DownloadZipFile from returning until one of the callbacks signals it, so the
                // caller's completion message follows the download.
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                var fileProxy = new ExtensionZipFileProxy();
                var proxyArg = new ExtensionZipProxyArg()
                {
                    Entity = this.Entity,
                    Manager = this,
                    ServerCommand = mServerCommand
                };
                BinaryFileEntity.DownloadAsync(localFullPath, fileProxy, proxyArg, () =>
                {
                    ewh.Set();
                }, ex =>
                {
                    // The handle is signalled before the error is shown, so the waiting thread
                    // resumes even if displaying the message takes time.
                    ewh.Set();
                    ClientCommand.ShowUserMessage(ex);
                });

                ewh.WaitOne();
            }
        }
    }
}
