/*
 * Client-side proxy for CoreService. It turns most calls into remote procedure requests, and it
 * serves the code-browser customization operations straight from the local client cache. Each
 * request wrapper builds a JsonVisionRPC and passes it to the inherited MakeRPCAsync together with
 * a callback. The request holds the service name, the serialized current user context, a server
 * method name, an optional item name, and two parallel arrays: the argument values and their
 * declared types. Results reach the caller only through those callbacks, though some wrappers
 * first unwrap the response or refresh the client cache before forwarding it. The ESCode methods
 * never contact the server: they read and edit the CodeUserGridDefinitions collection from
 * GetClientCache, so they share that state with every other reader of the cache. Large uploads are
 * split into file parts, and each part is sent only after the response to the previous one has
 * arrived.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using Pellarex.EstroAF.Agents;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System.Data.Common;

namespace Pellarex.EstroAF.Proxy
{
    /// <summary>
    /// Declares no fields of its own. The only state its methods touch is the client cache and
    /// whatever the base class keeps, so two instances working on the same cache see each other's
    /// customization edits.
    /// </summary>
    public class CoreServiceProxy : ServiceProxyBase
    {
        /// <summary>
        /// Requests the grid column definitions for itemName. The name travels twice: once as
        /// ItemName on the request and once as the only server argument.
        /// </summary>
        public void GetColumnDefinitionAsync(string itemName, Action<UserGridDefinitions> callback)
        {
            // Pars and Types are parallel arrays: entry i of Types is the declared type of entry i
            // of Pars. Both arrays must keep the same length and order in every wrapper whenever
            // an argument is added, removed or moved.
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetColumnDefinition",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            // Type inference takes MakeRPCAsync's type argument from the callback's parameter
            // type, UserGridDefinitions here. Changing the callback signature therefore changes
            // the requested result type.
            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// Sends itemName and the definitions to save, in that order. The ResultEntity from the
        /// server is handed to callback unchanged.
        /// </summary>
        public void SaveColumnDefinitionAsync(string itemName, SaveColumnDefinitions saveColumnDefinitionParams, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveColumnDefinition",
                ItemName = itemName,
                Pars = new object[] { itemName, saveColumnDefinitionParams },
                Types = new Type[] { typeof(string), typeof(SaveColumnDefinitions) }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// The clear request is identified by three strings sent in this fixed order: the item,
        /// name and userName. Swapping two of them would still match Types, so the compiler cannot
        /// catch a mix-up.
        /// </summary>
        public void ClearColumnDefinitionAsync(string itemName, string name, string userName, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ClearColumnDefinition",
                ItemName = itemName,
                Pars = new object[] { itemName, name, userName },
                Types = new Type[] { typeof(string), typeof(string), typeof(string) }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// Types declares value as object, so the request itself does not fix the type of the
        /// hierarchy value being sent.
        /// </summary>
        public void GetHierarchyEntityAsync(string itemName, object value, Action<HierarchyEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetHierarchyEntity",
                ItemName = itemName,
                Pars = new object[] { itemName, value },
                Types = new Type[] { typeof(string), typeof(object) }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// Passes token and the optional exceptionCallback to the base constructor. Omitting the
        /// callback passes null.
        /// </summary>
        public CoreServiceProxy(CancellationToken token, Action<Exception> exceptionCallback = null)
            : base(token, exceptionCallback)
        {
        }

        /// <summary>
        /// Overload for an arbitrary list object. The list is serialized to a string on the client,
        /// so the server's GridExcelExport receives text in the second position, declared as
        /// typeof(string).
        /// </summary>
        public void GridExcelExportAsync(string title, object list, string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions,
                        int maxRowNumber, string exportTemplateName, DataParameters filters, Action<BinaryResultEntity> callback)
        {
            // Serialization runs on the calling thread before the request is built, so its cost
            // grows with the size of list and is paid even if the request later fails.
            string strList = SerializeHelper.DataContractSerialize(list, false);

            // ItemName is left null for this request. maxRowNumber and exportTemplateName travel
            // as plain arguments next to the filters.
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GridExcelExport",
                ItemName = null,
                Pars = new object[] { title, strList, columnDefinitions, enumDefinitions, maxRowNumber, exportTemplateName, filters },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(Dictionary<string, List<EnumEntry>>),
                                typeof(int), typeof(string), typeof(DataParameters) }
            };

            // The wrapping delegate only forwards the value, so callback receives the
            // BinaryResultEntity exactly as MakeRPCAsync delivers it.
            MakeRPCAsync<BinaryResultEntity>(rpcObj, delegate (BinaryResultEntity result)
            {
                callback(result);
            });
        }

        /// <summary>
        /// Builds the same request as the object overload, but serializes the paged data instead. A
        /// caller holding an IPagedData reference gets this overload at compile time because it is
        /// more specific than object.
        /// </summary>
        public void GridExcelExportAsync(string title, IPagedData pagedData, string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions,
                        int maxRowNumber, string exportTemplateName, DataParameters filters, Action<BinaryResultEntity> callback)
        {
            // The server sees no difference between the two overloads: both send a string in the
            // same position under the same method name.
            string strList = SerializeHelper.DataContractSerialize(pagedData, false);

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GridExcelExport",
                ItemName = null,
                Pars = new object[] { title, strList, columnDefinitions, enumDefinitions, maxRowNumber, exportTemplateName, filters },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(Dictionary<string, List<EnumEntry>>),
                                typeof(int), typeof(string), typeof(DataParameters) }
            };

            MakeRPCAsync<BinaryResultEntity>(rpcObj, delegate (BinaryResultEntity result)
            {
                callback(result);
            });
        }


        /// <summary>
        /// Returns a dictionary of grid definitions. Both itemName and propertyPath are sent as
        /// server arguments, not only as ItemName.
        /// </summary>
        public void GetUserGridSettingsAsync(string itemName, string propertyPath, Action<Dictionary<string, UserGridDefinitions>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetUserGridSettings",
                ItemName = itemName,
                Pars = new object[] { itemName, propertyPath },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<Dictionary<string, UserGridDefinitions>>(rpcObj, delegate (Dictionary<string, UserGridDefinitions> result)
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// Same argument pair as GetUserGridSettingsAsync. The result maps each key to a list of
        /// format conditions.
        /// </summary>
        public void GetUserFormatConditionsByPropertyPathAsync(string itemName, string propertyPath, Action<Dictionary<string, List<UserFormatCondition>>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetUserFormatConditionsByPropertyPath",
                ItemName = itemName,
                Pars = new object[] { itemName, propertyPath },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<Dictionary<string, List<UserFormatCondition>>>(rpcObj, delegate (Dictionary<string, List<UserFormatCondition>> result)
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// Sends itemName, propertyPath, userList and conditions in that order. Callback receives
        /// the List&lt;UserFormatCondition&gt; from the server, not the conditions list that was
        /// passed in.
        /// </summary>
        public void SaveFormatConditionAsync(string itemName, string propertyPath, List<string> userList,
            List<UserFormatCondition> conditions, Action<List<UserFormatCondition>> callback, Action<Exception> exceptionCallback = null)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveFormatCondition",
                ItemName = itemName,
                Pars = new object[] { itemName, propertyPath, userList, conditions },
                Types = new Type[] { typeof(string), typeof(string), typeof(List<string>), typeof(List<UserFormatCondition>) }
            };

            MakeRPCAsync(rpcObj, delegate (List<UserFormatCondition> result)
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// rowType itself is never sent; only its AssemblyQualifiedName string goes out, declared
        /// as typeof(string). A null rowType throws NullReferenceException while the argument array
        /// is built, before any request exists.
        /// </summary>
        public void CalculateRangeConditionAsync(string itemName, string key, RangeConditionPagedData rageConditionPagedData, Type rowType, List<string> properties, DataParameters filters, Action<List<RangeConditionBound>> callback)
        {
            //No lambda for rowType for compatibility with old framework Silverlight

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "CalculateRangeCondition",
                ItemName = itemName,
                Pars = new object[] { itemName, key, rageConditionPagedData, rowType.AssemblyQualifiedName, properties, filters },
                Types = new Type[] { typeof(string), typeof(string), typeof(RangeConditionPagedData), typeof(string), typeof(List<string>), typeof(DataParameters) }
            };

            MakeRPCAsync(rpcObj, delegate (List<RangeConditionBound> result)
            {
                callback.Invoke(result);
            });
        }

        #region EDI

        /// <summary>
        /// The two EDIRead overloads send the same server method name and differ only in the second
        /// argument. Its Types entry, DataParameters here, is what sets the two requests apart.
        /// </summary>
        public void EDIReadAsync(string ediName, DataParameters parameters, Action<EntityDataInfoBase> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "EDIRead",
                ItemName = null,
                Pars = new object[] { ediName, parameters },
                Types = new Type[] { typeof(string), typeof(DataParameters) }
            };

            // Forwards the single EntityDataInfoBase result without inspecting it.
            MakeRPCAsync(rpcObj, delegate (EntityDataInfoBase result)
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// List form of the DataParameters read. It sends the same two arguments to EDIReadList and
        /// delivers an array.
        /// </summary>
        public void EDIReadListAsync(string ediName, DataParameters parameters, Action<EntityDataInfoBase[]> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "EDIReadList",
                ItemName = null,
                Pars = new object[] { ediName, parameters },
                Types = new Type[] { typeof(string), typeof(DataParameters) }
            };

            MakeRPCAsync(rpcObj, delegate (EntityDataInfoBase[] result)
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// GenericParamEntity form of EDIRead. Types carries typeof(GenericParamEntity) for the
        /// second argument, so keep it in step if that parameter type changes.
        /// </summary>
        public void EDIReadAsync(string ediName, GenericParamEntity ediParam, Action<EntityDataInfoBase> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "EDIRead",
                ItemName = null,
                Pars = new object[] { ediName, ediParam },
                Types = new Type[] { typeof(string), typeof(GenericParamEntity) }
            };

            MakeRPCAsync(rpcObj, delegate (EntityDataInfoBase result)
            {
                callback.Invoke(result);
            });
        }



        /// <summary>
        /// GenericParamEntity form of EDIReadList, matching the DataParameters list overload above
        /// except for the second argument.
        /// </summary>
        public void EDIReadListAsync(string ediName, GenericParamEntity ediParam, Action<EntityDataInfoBase[]> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "EDIReadList",
                ItemName = null,
                Pars = new object[] { ediName, ediParam },
                Types = new Type[] { typeof(string), typeof(GenericParamEntity) }
            };

            // This wrapper passes callback to MakeRPCAsync directly with an explicit type argument
            // instead of wrapping it in a forwarding delegate.
            MakeRPCAsync<EntityDataInfoBase[]>(rpcObj, callback);

        }

        #endregion

        #region gestione clientCache

        /// <summary>
        /// pulisce esclusivamente la clientCache
        /// </summary>
        public void ClearCacheAsync(Action<ResultEntity> callback)
        {
            // ClearCache takes no server arguments, so Pars and Types are both empty arrays, and
            // ItemName is null.
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ClearCache",
                ItemName = null,
                Pars = new object[] {  },
                Types = new Type[] {  }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// restituisce le voci di menù contenute nella ClientCache
        /// </summary>
        public List<MenuItemConfig> GetMenuItemsFromClientCache()
        {
            // Reads the client cache locally; no request is made.
            var cache = GetClientCache();
            // The null-conditional steps give null when there is no cache or it has no menu items.
            // Otherwise ToList builds a new list, so adding or removing entries leaves the cached
            // collection intact, though the MenuItemConfig objects themselves are shared.
            return cache?.MenuItems?.ToList();
        }

        #endregion gestione clientCache

        #region PostaElettronica

        /// <summary>
        /// Sends itemName, entity and idTemplate to MailRead. Types declares entity as
        /// AbstractBindableEntity, whatever its runtime class, and callback gets the resulting
        /// EMailEntity.
        /// </summary>
        public void MailReadAsync(string itemName, AbstractBindableEntity entity, int idTemplate, Action<EMailEntity> callback)
        {

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MailRead",
                ItemName = itemName,
                Pars = new object[] { itemName, entity, idTemplate },
                Types = new Type[] { typeof(string), typeof(AbstractBindableEntity), typeof(int) }
            };

            MakeRPCAsync(rpcObj, delegate (EMailEntity result)
            {
                callback.Invoke(result);
            });

        }

        /// <summary>
        /// The EMailEntity is the only argument and ItemName stays null. Callback receives the
        /// server's ResultEntity.
        /// </summary>
        public void MailSendAsync(EMailEntity entity, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MailSend",
                ItemName = null,
                Pars = new object[] { entity },
                Types = new Type[] { typeof(EMailEntity) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
            });

        }

        /// <summary>
        /// Reads the attachment described by templateEMailFile. Callback gets raw bytes rather than
        /// the wrapping entity.
        /// </summary>
        public void ReadTemplateAttachmentAsync(TemplateEMailFile templateEMailFile, Action<byte[]> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadTemplateAttachment",
                ItemName = null,
                Pars = new object[] { templateEMailFile },
                Types = new Type[] { typeof(TemplateEMailFile) }
            };

            // MakeRPCAsync is asked for a BinaryFileEntity here, and only its Bytes array is
            // passed on to callback.
            MakeRPCAsync(rpcObj, delegate (BinaryFileEntity result)
            {
                callback.Invoke(result.Bytes);
            });
        }



        #endregion -- postaElettronica

        #region ""gestione XML"

        /// <summary>
        /// Sends one XmlImportExportEntity to XmlImport with a null ItemName and forwards the
        /// ResultEntity as received.
        /// </summary>
        public void XmlImportAsync(XmlImportExportEntity entity, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "XmlImport",
                ItemName = null,
                Pars = new object[] { entity },
                Types = new Type[] { typeof(XmlImportExportEntity) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }
        #endregion gestione XML

        #region gestioneDocument
        /// <summary>
        /// Sends itemName and an AbstractDocumentNavigationEntity. ReadDocumentDetailAsync sends
        /// the same pair, and only the server method name differs.
        /// </summary>
        public void ReadDocumentNavigationAsync(string itemName, AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDocumentNavigation",
                ItemName = itemName,
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(AbstractDocumentNavigationEntity) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }


        /// <summary>
        /// Detail read with the same arguments as the navigation read; the result again arrives as
        /// a ResultEntity.
        /// </summary>
        public void ReadDocumentDetailAsync(string itemName, AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDocumentDetail",
                ItemName = itemName,
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(AbstractDocumentNavigationEntity) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }

        #endregion gestioneDocument


        /// <summary>
        /// Sends receiver, subject, body and one attachment, given as a file name plus raw bytes.
        /// The byte array is part of the argument list, so its whole size goes into the request.
        /// </summary>
        public void SendBaseMailAsync(string receiver, string subject, string body, string attachmentFileName, byte[] attachmentFileContent, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SendBaseMail",
                ItemName = null,
                Pars = new object[] { receiver, subject, body, attachmentFileName, attachmentFileContent },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(byte[]) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// No request is made despite the Async suffix. The answer is built from the client cache,
        /// and callback is invoked exactly once in every branch before this method returns. An
        /// empty UserGridDefinitions is the result whenever no usable customization exists.
        /// </summary>
        public void ESCodeGetBrowserCustomizationAsync(string viewName, short key, Action<UserGridDefinitions> callback)
        {
            // Codifica di VIEWNAME
            string codeViewName = "CODE@" + viewName;
            // Cached entries for code browsers are stored under "CODE@" plus the view name, and
            // the short key becomes its decimal text. For example, viewName "Orders" with key 7
            // looks up ItemName "CODE@Orders" and PropertyPath "7".
            string codeBrowserCustomizationKey = string.Format("{0}", key);
            // GetClientCache() is dereferenced without a null check, so this path requires a
            // loaded cache. Only the first container with the prefixed name is used.
            UserGridDefinitions codeUserGridDefinitions = GetClientCache().CodeUserGridDefinitions.Where(a => a.ItemName == codeViewName).FirstOrDefault();

            if (codeUserGridDefinitions != null)
            {
                // Set only when the chosen entry comes from the superuser fallback. It later
                // decides whether the columns are filtered and the result locked.
                bool defValutaSuperUser = false;

                // Owner matching lowers both sides, so an entry owned by "UserA" matches a current
                // user "usera". The current user's own entry always takes precedence over the
                // fallback.
                GridDefinitionInfo selectedBrowserCustomization = codeUserGridDefinitions.GridDefinitionInfoList
                    .FirstOrDefault(a => a.PropertyPath == codeBrowserCustomizationKey && a.Owner.ToLower() == UserContext.Current.User.ToLower());

                if (selectedBrowserCustomization == null)
                {
                    // Fallback when the current user has no entry for this key: take the one owned
                    // by superuser, again compared in lower case.
                    selectedBrowserCustomization = codeUserGridDefinitions.GridDefinitionInfoList
                        .FirstOrDefault(a => a.PropertyPath == codeBrowserCustomizationKey && a.Owner.ToLower() == "superuser");

                    // Impostazione settaggi di SuperUser
                    if (selectedBrowserCustomization != null)
                    {
                        defValutaSuperUser = true;
                    }
                }

                // At this point the entry is either the user's own or the superuser one; when
                // neither exists, the else branch reports no customization.
                if (selectedBrowserCustomization != null)
                {
                    // Selezione Browser configuration per UserContext
                    UserGridDefinitions userGridDefinitions = new UserGridDefinitions
                    {
                        ItemName = codeViewName
                    };

                    // CanDelete is true only when the chosen entry's owner equals the current
                    // user. UserColumnDefinition starts null and is filled only if columns remain
                    // after the checks below.
                    GridDefinitionInfo gridDefinitionInfoUserContext = new GridDefinitionInfo
                    {
                        CanDelete = (selectedBrowserCustomization.Owner.ToLower() == UserContext.Current.User.ToLower()),
                        PropertyPath = codeBrowserCustomizationKey,
                        Owner = selectedBrowserCustomization.Owner,
                        UserColumnDefinition = null
                    };

                    //Se SuperUser imposto la valuta a SuperUser, che non sarà modificabile
                    List<UserColumnDefinitionInfo> colUser = selectedBrowserCustomization.UserColumnDefinition;
                    // Applies only when the entry came from the fallback and the caller is not
                    // superuser. Then only columns whose UserName is superuser are kept, and the
                    // result shows owner "SuperUser" with CanDelete false. A superuser always
                    // finds its own entry first, so it keeps every column. The single & evaluates
                    // both sides, which changes nothing for two bool values.
                    if (UserContext.Current.User.ToLower() != "superuser" & defValutaSuperUser == true)
                    {
                        //Prendo le colonne create da SuperUser
                        colUser = selectedBrowserCustomization.UserColumnDefinition.Where(a => a.UserName.ToLower() == "superuser").ToList();
                        gridDefinitionInfoUserContext.Owner = "SuperUser";
                        gridDefinitionInfoUserContext.CanDelete = false;
                    }

                    // Without filtering, colUser is the cached entry's own list, so the returned
                    // definition shares that list with the cache. A null or empty column list
                    // yields an empty UserGridDefinitions rather than a definition without
                    // columns.
                    if (colUser != null && colUser.Count > 0) // Control di Sicurezza. UserColumnDefinition dovrebbe esistere e avere un elenco vuoto
                    {
                        gridDefinitionInfoUserContext.UserColumnDefinition = colUser;

                        // The returned container holds exactly one GridDefinitionInfo, built fresh
                        // here rather than taken from the cache.
                        userGridDefinitions.GridDefinitionInfoList.Add(gridDefinitionInfoUserContext);
                        callback.Invoke(userGridDefinitions);
                    }
                    else
                    {
                        // Entry found but no columns survive, which has the same outcome as
                        // finding no entry at all.
                        callback.Invoke(new UserGridDefinitions());
                    }
                }
                else
                {
                    //Nessuna personalizzazione se non esiste
                    callback.Invoke(new UserGridDefinitions());
                }
            }
            else
            {
                // No cached container for this view, which gives the same empty result as a
                // missing entry.
                callback.Invoke(new UserGridDefinitions());
            }
        }

        /// <summary>
        /// Writes a customization into the client cache only; nothing is sent to the server.
        /// customization.ItemName is used as it stands, so for ESCodeGetBrowserCustomizationAsync
        /// to find it again it must already carry the "CODE@" prefix, as the definitions that
        /// method returns do.
        /// </summary>
        public void ESCodeSetBrowserCustomization(UserGridDefinitions customization)
        {
            // Codifica di VIEWNAME
            string codeViewName = customization.ItemName;

            // Elenco Codice
            ClientCacheResult cache = GetClientCache();

            // Codifica di BrowserCustomization
            GridDefinitionInfo codeBrowserCustomization = customization.GridDefinitionInfoList.FirstOrDefault();

            // Only the first GridDefinitionInfo is examined, and its PropertyPath becomes the key.
            // An empty list makes FirstOrDefault return null, leaving the cache untouched.
            if (codeBrowserCustomization != null && customization.GridDefinitionInfoList.Count > 0)
            {
                string codeBrowserCustomizationKey = codeBrowserCustomization.PropertyPath;

                // The container lookup is an exact, case-sensitive comparison on ItemName. The
                // owner comparison below is the one that ignores case.
                UserGridDefinitions codeUserGridDefinitions = cache.CodeUserGridDefinitions.FirstOrDefault(a => a.ItemName == codeViewName);
                if (codeUserGridDefinitions != null)
                {
                    // Se presente cancella l'impostazione di BrowserCustomization e aggiungi quella nuova
                    // Keys are equals if ViewName and PropertyPath are the same
                    GridDefinitionInfo oldCodeBrowserCustomization = codeUserGridDefinitions.GridDefinitionInfoList
                        .FirstOrDefault(a => a.PropertyPath == codeBrowserCustomizationKey && a.Owner.ToLower() == customization.GridDefinitionInfoList[0].Owner.ToLower());
                    // Entries are matched on key plus lowered owner, so one key can hold a
                    // separate entry for each owner.
                    if (oldCodeBrowserCustomization != null)
                    {
                        // Replacement removes the old entry and appends the new one, so the
                        // replaced entry moves to the end of the list.
                        codeUserGridDefinitions.GridDefinitionInfoList.Remove(oldCodeBrowserCustomization);
                        // This First call finds at least the first entry itself, since that entry
                        // supplied the key, so it cannot throw here.
                        codeUserGridDefinitions.GridDefinitionInfoList.Add(customization.GridDefinitionInfoList.First(a => a.PropertyPath == codeBrowserCustomizationKey));
                    }
                    else
                    {
                    // No entry yet for this key and owner: append it, leaving entries that other
                    // owners hold for the same key in place.
                    codeUserGridDefinitions.GridDefinitionInfoList.Add(customization.GridDefinitionInfoList.First(a => a.PropertyPath == codeBrowserCustomizationKey));
                }
            }
                else
            {
                    // New view: the whole customization object is added by reference. Later
                    // changes the caller makes to it show up in the cache, and every entry in its
                    // list comes along, not just the first.
                    cache.CodeUserGridDefinitions.Add(customization);
                }
            }
        }

        /// <summary>
        /// Removes one owner's entry for a key from the client cache. viewName is matched exactly
        /// with no "CODE@" prefix added, so callers must pass the stored ItemName.
        /// </summary>
        public void ESCodeRemoveBrowserCustomization(string viewName, short key, string user)
        {
            ClientCacheResult cache = GetClientCache();
            UserGridDefinitions codeUserGridDefinitions = cache.CodeUserGridDefinitions.FirstOrDefault(a => a.ItemName == viewName);


            if (codeUserGridDefinitions != null)
            {
                // key.ToString() produces the same decimal text the getter builds with
                // string.Format, so 12 becomes "12" in both. The owner is compared in lower case.
                GridDefinitionInfo selectedBrowserCustomization = codeUserGridDefinitions.GridDefinitionInfoList
                    .FirstOrDefault(a => a.PropertyPath == key.ToString() && a.Owner.ToLower() == user.ToLower());

                if (selectedBrowserCustomization != null)
                {
                    codeUserGridDefinitions.GridDefinitionInfoList.Remove(selectedBrowserCustomization);
                }

                // This check runs even when nothing was removed, so an already empty container
                // found here is dropped too. The getter then reports no customization for that
                // view.
                if (codeUserGridDefinitions.GridDefinitionInfoList.Count == 0)   // Non lasciare il contenitore a vuoto
                {
                    cache.CodeUserGridDefinitions.Remove(codeUserGridDefinitions);
                }
            }
        }

        #region ScriptEditor

        /// <summary>
        /// Saves the script definition under itemName, sending both as arguments.
        /// </summary>
        public void ScriptSaveAsync(string itemName, ScriptEditorDefinition scriptResult, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ScriptSave",
                ItemName = itemName,
                Pars = new object[] { itemName, scriptResult },
                Types = new Type[] { typeof(string), typeof(ScriptEditorDefinition) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// From here on, the SQL calls send itemName only as ItemName, not in Pars. They append the
        /// item's timeout in whole seconds as the last argument, read once when the request is
        /// built.
        /// </summary>
        public void GetSQLEditorResultAsync(string itemName, string sql, Action<ScriptSQLEditorResult> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetSQLEditorResult",
                ItemName = itemName,
                Pars = new object[] { sql, GetItemTimeout(itemName) },
                Types = new Type[] { typeof(string), typeof(int) }
            };

            MakeRPCAsync(rpcObj, delegate (ScriptSQLEditorResult result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Sends the query text and timeout, and callback receives the resulting DataTable.
        /// </summary>
        public void GetDataTableAsync(string itemName, string sql, Action<DataTable> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetDataTable",
                ItemName = itemName,
                Pars = new object[] { sql, GetItemTimeout(itemName) },
                Types = new Type[] { typeof(string), typeof(int) }
            };

            MakeRPCAsync(rpcObj, delegate (DataTable result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Same as GetDataTableAsync with the query parameters inserted between the SQL text and
        /// the timeout.
        /// </summary>
        public void GetDataTableWithParametersAsync(string itemName, string sql, DataParameters parameters, Action<DataTable> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetDataTableWithParameters",
                ItemName = itemName,
                Pars = new object[] { sql, parameters, GetItemTimeout(itemName) },
                Types = new Type[] { typeof(string), typeof(DataParameters), typeof(int) }
            };

            MakeRPCAsync(rpcObj, delegate (DataTable result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// The DataTable is sent first and the SQL text second, the reverse of the read calls'
        /// order. The Types entries follow the same order.
        /// </summary>
        public void UpdateDataTableAsync(string itemName, DataTable dt, string sql, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateDataTable",
                ItemName = itemName,
                Pars = new object[] { dt, sql, GetItemTimeout(itemName) },
                Types = new Type[] { typeof(DataTable), typeof(string), typeof(int) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Sends the procedure name, its parameters and the timeout, in three positions that Types
        /// must mirror.
        /// </summary>
        public void ExecuteSPAsync(string itemName, string storedprocedure, DataParameters parameters, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteSP",
                ItemName = itemName,
                Pars = new object[] { storedprocedure, parameters, GetItemTimeout(itemName) },
                Types = new Type[] { typeof(string), typeof(DataParameters), typeof(int) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Same argument layout as ExecuteSPAsync, but with command text in place of a procedure
        /// name.
        /// </summary>
        public void ExecuteCommandAsync(string itemName, string sql, DataParameters parameters, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteCommand",
                ItemName = itemName,
                Pars = new object[] { sql, parameters, GetItemTimeout(itemName) },
                Types = new Type[] { typeof(string), typeof(DataParameters), typeof(int) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Takes no server arguments; the item is identified only through ItemName.
        /// </summary>
        public void ReadViewNamesAsync(string itemName, Action<List<ViewNameEntity>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadViewNames",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, delegate (List<ViewNameEntity> result)
            {
                callback.Invoke(result);
                return;
            });
        }
        /// <summary>
        /// Sends the edited view-name list. The response may carry refreshed code configurations
        /// that are applied locally.
        /// </summary>
        public void UpdateViewNamesAsync(string itemName, List<ViewNameEntity> viewNameList, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateViewNames",
                ItemName = itemName,
                Pars = new object[] { viewNameList },
                Types = new Type[] { typeof(List<ViewNameEntity>) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                // When the response Data holds refreshed CodeConfigs under "UpdatedCodeConfig",
                // they replace the cached list before the caller runs, so callback already sees
                // the new configuration. Without that key the cache is left alone.
                if (result.Data.Contains("UpdatedCodeConfig"))
                {
                    GetClientCache().CodeConfigs = result.Data.Get<List<CodeConfig>>("UpdatedCodeConfig");
                }
                callback.Invoke(result);
            });
        }

        public void GetViewNameStandardSQLAsync(string itemName, string viewName, string listName, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetViewNameStandardSQL",
                ItemName = itemName,
                Pars = new object[] { viewName, listName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                // The null-conditional call lets a caller pass no callback and just fire the
                // request.
                callback?.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Sends the enum entities as the only argument and forwards the ResultEntity.
        /// </summary>
        public void UpdateEnumNamesAsync(string itemName, List<EnumEntity> enumEntities, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateEnumNames",
                ItemName = itemName,
                Pars = new object[] { enumEntities },
                Types = new Type[] { typeof(List<EnumEntity>) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
                return;
            });
        }
        /// <summary>
        /// Takes no server arguments; callback receives the card list from the Designer namespace
        /// type.
        /// </summary>
        public void ReadCardListAsync(string itemName, Action<List<EstroAF.Designer.CardItemEntity>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadCardList",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, delegate (List<EstroAF.Designer.CardItemEntity> result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Shared by the SQL wrappers to turn the item's timeout into an int argument.
        /// </summary>
        private int GetItemTimeout(string itemName)
        {
            // Convert.ToInt32 rounds the fractional TotalSeconds to nearest, ties to even, so 90.5
            // s becomes 90 and 90.6 s becomes 91. A timeout beyond int.MaxValue seconds throws
            // OverflowException.
            return Convert.ToInt32(SessionServiceAgent.Current.GetTimeOut(itemName).TotalSeconds);
        }

        /// <summary>
        /// Takes no server arguments and returns the modal items as MenuItemEntity objects.
        /// </summary>
        public void ReadModalItemsAsync(string itemName, Action<List<MenuItemEntity>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadModalItems",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, delegate (List<MenuItemEntity> result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Sends one MenuItemEntity and passes callback through without a wrapper.
        /// </summary>
        public void UpdateModalItemAsync(string itemName, MenuItemEntity modalItemEntity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateModalItem",
                ItemName = itemName,
                Pars = new object[] { modalItemEntity },
                Types = new Type[] { typeof(MenuItemEntity) }
            };

            MakeRPCAsync(rpcObj, callback);
        }


        /// <summary>
        /// Takes no server arguments; the table information arrives inside the ResultEntity.
        /// </summary>
        public void ReadDBStrunctInfoGetTablesAsync(string itemName, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDBStrunctInfoGetTables",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// Sends the table name as the only argument; the column information arrives inside the
        /// ResultEntity.
        /// </summary>
        public void ReadDBStrunctInfoGetColumnsAsync(string itemName, string tableName, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDBStrunctInfoGetColumns",
                ItemName = itemName,
                Pars = new object[] { tableName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        #endregion

        #region ModulesVBScript

        /// <summary>
        /// Takes no server arguments and returns the module list.
        /// </summary>
        public void ReadModulesVBScriptAsync(string itemName, Action<List<ModuleVBScriptEntity>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadModulesVBScript",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// Callback receives the module body as a plain string.
        /// </summary>
        public void ReadModulesVBScriptBodyAsync(string itemName, string moduleName, Action<string> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadModulesVBScriptBody",
                ItemName = itemName,
                Pars = new object[] { moduleName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// Sends the module entity as the only argument.
        /// </summary>
        public void UpdateModuleVBScriptAsync(string itemName, ModuleVBScriptEntity entity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateModuleVBScript",
                ItemName = itemName,
                Pars = new object[] { entity },
                Types = new Type[] { typeof(ModuleVBScriptEntity) }
            };

            MakeRPCAsync(rpcObj, callback);
        }
        #endregion ModulesVBScript

        #region Card-Report speciali

        /// <summary>
        /// Takes no server arguments; callback receives the script card items.
        /// </summary>
        public void ReadScriptCardItemsAsycn(string itemName, Action<List<ScriptCardMenuItemEntity>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadScriptCardItems",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, delegate (List<ScriptCardMenuItemEntity> result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Sends one ScriptCardMenuItemEntity and forwards the ResultEntity.
        /// </summary>
        public void SaveScriptCardItemAsync(string itemName, ScriptCardMenuItemEntity entity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveScriptCardItem",
                ItemName = itemName,
                Pars = new object[] { entity },
                Types = new Type[] { typeof(ScriptCardMenuItemEntity) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity re)
            {
                callback.Invoke(re);
            });
        }

        /// <summary>
        /// Report counterpart of ReadScriptCardItemsAsycn, with the same empty argument arrays.
        /// </summary>
        public void ReadScriptReportItemsAsycn(string itemName, Action<List<ScriptReportMenuItemEntity>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadScriptReportItems",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, delegate (List<ScriptReportMenuItemEntity> result)
            {
                callback.Invoke(result);
                return;
            });
        }

        /// <summary>
        /// Report counterpart of SaveScriptCardItemAsync.
        /// </summary>
        public void SaveScriptReportItemAsync(string itemName, ScriptReportMenuItemEntity entity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveScriptReportItem",
                ItemName = itemName,
                Pars = new object[] { entity },
                Types = new Type[] { typeof(ScriptReportMenuItemEntity) }
            };

            MakeRPCAsync(rpcObj, delegate (ResultEntity re)
            {
                callback.Invoke(re);
            });
        }
        #endregion

        #region Menù Tree
        /// <summary>
        /// Calls the server method ReadScriptFolderTree, whose name differs from this wrapper's.
        /// Callback gets the MenuItemConfig list.
        /// </summary>
        public void ReadFolderTreeAsync(string itemName, Action<List<MenuItemConfig>> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadScriptFolderTree",
                ItemName = itemName,
                Pars = new object[] { },
                Types = new Type[] { }
            };

            MakeRPCAsync(rpcObj, callback);
        }
        #endregion

        #region Custom Applications
        /// <summary>
        /// Sends the parameter list as the only argument for the server to check.
        /// </summary>
        public void CheckScriptFieldParametersAsync(string itemName, List<ScriptFieldParameter> scriptFieldParameters, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "CheckScriptFieldParameters",
                ItemName = itemName,
                Pars = new object[] { scriptFieldParameters },
                Types = new Type[] { typeof(List<ScriptFieldParameter>) }
            };

            MakeRPCAsync(rpcObj, callback);
        }
        #endregion

        /// <summary>
        /// Uploads a file part by part through the single-part overload. The caller's callback
        /// fires once: with the first error, or with the response to the last part.
        /// </summary>
        public void UploadLargeFileAsync(string itemName, string filePath, Action<ResultEntity> callback)
        {
            // GetFilePart returns part 1 as a BinaryFileEntity carrying Part and TotalParts.
            // Despite its name, fileLength holds the current part and is reassigned for each later
            // part.
            var fileLength = BinaryFileEntity.GetFilePart(filePath, 1);

            // Declared null first so the delegate below can refer to itself when it starts the
            // next part.
            Action<ResultEntity> callbackCore = null;

            callbackCore = delegate (ResultEntity r) // lambda ricorrente per invii parziali
            {
                // The first response with errors goes to the caller and ends the chain, so no
                // later parts are sent.
                if (r.MessageList.HasErrors) // In caso di errore stop invii parziali
                {
                    callback.Invoke(r);
                    return;
                }


                // Worked case with TotalParts 3: part 1 goes with a null chunk path, and its
                // response supplies a path for part 2. Part 2's response supplies the path for
                // part 3, and part 3's response reaches callback because Part equals TotalParts.
                if (fileLength.Part < fileLength.TotalParts)
                {
                    // The response Data names a chunk file path, and that path is sent along with
                    // the next part.
                    string chunkFilePath = r.Data.Get<string>("ChunkFilePath");     //Metto da parte temporaneo chunkFile
                    // The next part is read from disk only after the previous one was answered, so
                    // parts go strictly one at a time and in order.
                    fileLength = BinaryFileEntity.GetFilePart(filePath, fileLength.Part + 1); // Aggiorno FilePart Corrente
                    UploadLargeFileAsync(itemName, fileLength, chunkFilePath, callbackCore);   // Richiamo ricorrente con proprietà aggiornate
                    return;
                }
                else
                {
                    // Last part done: callback gets only this final response, never the
                    // intermediate ones.
                    callback.Invoke(r);
                }

            };

            // Starts the chain with part 1 and no chunk path. Every later part reuses
            // callbackCore.
            UploadLargeFileAsync(itemName, fileLength, null, callbackCore); // Primo richiamo con callback ricorrente
        }

        /// <summary>
        /// Sends a single part. chunkFilePath is null for the first part and otherwise is the path
        /// returned for the previous part.
        /// </summary>
        public void UploadLargeFileAsync(string itemName, BinaryFileEntity binaryFileEntity, string chunkFilePath, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UploadLargeFile",
                ItemName = itemName,
                Pars = new object[] { binaryFileEntity, chunkFilePath },
                Types = new Type[] { typeof(BinaryFileEntity), typeof(string) }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        #region License

        /// <summary>
        /// Sends the license bytes plus the deployment and tenant ids. There is no Async suffix,
        /// but the result still arrives only through callback.
        /// </summary>
        public void CreateNewPrivateCloud(byte[] licenseData, int idDeployment, int idTenant, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "CreateNewPrivateCloud",
                ItemName = null,
                Pars = new object[] { licenseData, idDeployment, idTenant },
                Types = new Type[] { typeof(byte[]), typeof(int), typeof(int) }
            };

            MakeRPCAsync(rpcObj, callback);
        }

        /// <summary>
        /// Sends the license bytes as the only argument, with a null ItemName.
        /// </summary>
        public void UploadPrivateCloudLicense(byte[] licenseData, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpcObj = new JsonVisionRPC
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UploadPrivateCloudLicense",
                ItemName = null,
                Pars = new object[] { licenseData },
                Types = new Type[] { typeof(byte[]) }
            };

            MakeRPCAsync(rpcObj, callback);
        }
        #endregion License

    }	// *** END CLASS ***

}	// *** END NAMESPACE ***
