/*
 * Backs a modal that updates the tenant's product extension catalog XML files. "UpdateXMLs" first
 * creates the SDK and SDP catalog files from the template file when they are missing. It then
 * calls AppConfig.UpdateExtensions with the application's major and minor version and blocks on a
 * wait handle until a callback stores the resulting messages. Read fills the entity with the
 * current SDK and SDP configuration versions and the product version.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Configurator
{
    /// <summary>
    /// Engine per la modale di aggiornamento XML estensioni prodotto.
    /// </summary>
    public class UpdateExtensionsEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName"></param>
        private UpdateExtensionsEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Entità del businessobject
        /// </summary>
        private UpdateExtensionsEntity Entity { get { return mEntity as UpdateExtensionsEntity; } }

        /// <summary>
        /// Action
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            // Action names other than "UpdateXMLs" return an empty result.
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "UpdateXMLs":
                    // Both catalog files are made to exist before the update is started.
                    CreateXmlFilesIfNotExist();
                    var version = VersionHelper.GetMajorAndMinor(VersionHelper.ReadApplicationRelease());
                    // The handle starts unsignaled and, being manual-reset, stays signaled once
                    // set. The request thread therefore waits until one of the two callbacks runs.
                    EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    AppConfig.UpdateExtensions(
                        UserContextCore.Current.IdTenant,
                        version,
                        (List<MessageItem> messages) =>
                        {
                            // On success, the messages are stored under "Messages" as an IList.
                            result.Data.Add("Messages", (IList)messages);
                            ewh.Set();
                        },
                        (Exception ex, List<MessageItem> messages) =>
                        {
                            // The error callback stores its messages under the same key and drops
                            // the exception, so the caller reads one "Messages" entry whichever
                            // way the update ends.
                            result.Data.Add("Messages", (IList)messages);
                            ewh.Set();
                        });
                    // The result is returned only after a callback has set the handle, so
                    // "Messages" is already filled in.
                    ewh.WaitOne();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Crea i file XML se non esistono
        /// </summary>
        private void CreateXmlFilesIfNotExist()
        {
            var sdk = ExtensionPathHelper.GetSDKCatalogFile(UserContextCore.Current.IdTenant);
            var sdp = ExtensionPathHelper.GetSDPCatalogFile(UserContextCore.Current.IdTenant);

            if (!File.Exists(sdk))
            {
                // Each missing file receives its own copy of the template catalog, and a file that
                // already exists is never overwritten.
                ExtensionPathHelper.GetTemplateCatalogFile().Save(sdk);
            }

            if (!File.Exists(sdp))
            {
                ExtensionPathHelper.GetTemplateCatalogFile().Save(sdp);
            }
        }

        /// <summary>
        /// Read
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            var entity = base.Read(param) as UpdateExtensionsEntity;
            // Feedbacks starts as an empty list.
            entity.Feedbacks = new ObservableList<UpdateStructureLogItemEntity>();

            var version = VersionHelper.GetMajorAndMinor(VersionHelper.ReadApplicationRelease());
            // The product version is the major and minor parts followed by ".000", in the same
            // form as the configuration versions it is shown next to.
            version += ".000";

            entity.SDKConfigVersion = ExtensionPathHelper.GetSDKConfigVersion(UserContextCore.Current.IdTenant);
            entity.SDPConfigVersion = ExtensionPathHelper.GetSDPConfigVersion(UserContextCore.Current.IdTenant);
            entity.ProductVersion = version;
            return entity;
        }
    }
}
