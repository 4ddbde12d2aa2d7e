/*
 * Builds the engine object for an application item or a web service, picked by name or by an
 * already resolved MenuItemConfig. Most item kinds have a pair of methods. The name overload looks
 * the item up for the current user, rejects a missing item through CheckMenuItemConfig, then hands
 * off to the MenuItemConfig overload. That overload loads the kind's own config by item name and
 * may change the command timeout of the current user context. It then instantiates either the base
 * engine type or a custom type named in the menu item, and assigns the config, the menu item and
 * an optional entity. CreateEngine chooses the pair at runtime from the menu item's Type.
 */
using System;
using System.Linq;

using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines.Factory
{
    /// <summary>
    /// Classe factory delle engines
    /// </summary>
    public static class EngineFactory
    {
        #region Metodi
        /// <summary>
        /// Creazione engine di una scheda
        /// </summary>
        public static CardEngineBase CreateCardEngine( string itemName, AbstractCardEntity businessEntity = null)
        {
            // The lookup is given the current user, so its result can differ per user; a null
            // result is turned into a CreateItemException on the next line before any engine is
            // built.
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateCardEngine(menuInfo, businessEntity);
        }
        /// <summary>
        /// Crea l'engine di una card
        /// </summary>
        public static CardEngineBase CreateCardEngine( MenuItemConfig menuInfo, AbstractCardEntity businessEntity = null)
        {
            CardEngineBase engine = null;
            // The card config is fetched by menu item name, and its ItemName, not menuInfo.Name,
            // is the argument the engine is created with below.
            CardEngineConfig config = AppConfig.GetCardEngineConfig(menuInfo.Name);
            // Only a positive CommandTimeout overrides the timeout on the current user's
            // DatabaseInfo, and the new value stays on that context for its later commands; 0 or a
            // negative value leaves the current setting. E.g. CommandTimeout 120 sets it to 120,
            // while 0 changes nothing.
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            // An empty EngineQualifiedName builds CardEngineBase itself. Otherwise the named type
            // is created and cast to CardEngineBase, so a type that does not derive from it fails
            // here with InvalidCastException.
            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (CardEngineBase)TypeHelper.CreateNonPublic(typeof(CardEngineBase).AssemblyQualifiedName, config.ItemName);
            else
                engine = (CardEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, config.ItemName);

            // Config and menu item are assigned before the entity, so SetBusinessEntity runs on an
            // engine that already holds both.
            engine.SetCardEngineConfig(config);
            engine.MenuItemInfo = menuInfo;

            // With a null entity the engine is returned without one; CreateEngine relies on this
            // by setting the entity itself after creation.
            if (businessEntity != null)
                engine.SetBusinessEntity(businessEntity);

            return engine;
        }
        /// <summary>
        /// Crea l'engine di una codewindow
        /// </summary>
        public static CodeWindowEngineBase CreateCodeWindow(string itemName, AbstractCodeWindowEntity businessEntity = null)
        {
            // Same steps as the card name overload: a per-user lookup, the null check, then a
            // hand-off to the MenuItemConfig overload.
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);
            return CreateCodeWindow(menuInfo, businessEntity);
        }
        /// <summary>
        /// Crea l'engine di una codewindow
        /// </summary>
        public static CodeWindowEngineBase CreateCodeWindow(MenuItemConfig menuInfo, AbstractCodeWindowEntity entity = null)
        {
            // Unlike the card overload, the engine below is created with menuInfo.Name, and the
            // config is assigned through the Config property.
            CodeWindowConfig config = AppConfig.GetCodeWindowConfig(menuInfo.Name);

            CodeWindowEngineBase engine = null;
            if (menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            // The engine type is chosen the same way as for cards: the base type when
            // EngineQualifiedName is empty, otherwise the named type cast to CodeWindowEngineBase.
            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (CodeWindowEngineBase)TypeHelper.CreateNonPublic(typeof(CodeWindowEngineBase).AssemblyQualifiedName, menuInfo.Name);
            else
                engine = (CodeWindowEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            if (entity != null)
                engine.SetEntity(entity);

            return engine;
        }

        /// <summary>
        /// Creazione engine di una action view
        /// </summary>
        public static ActionViewEngineBase CreateActionView(string itemName, AbstractActionViewEntity businessEntity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateActionView(menuInfo, businessEntity);
        }
        /// <summary>
        /// Crea l'engine di una action view
        /// </summary>
        public static ActionViewEngineBase CreateActionView( MenuItemConfig menuInfo, AbstractActionViewEntity entity = null)
        {
            // The action view config is fetched before the timeout and engine steps, and it is
            // assigned only after the engine exists.
            ActionViewConfig config = AppConfig.GetActionViewConfig(menuInfo.Name);

            ActionViewEngineBase engine = null;
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (ActionViewEngineBase)TypeHelper.CreateNonPublic(typeof(ActionViewEngineBase).AssemblyQualifiedName, menuInfo.Name);
            else
                engine = (ActionViewEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            if (entity != null)
                engine.SetEntity(entity);

            return engine;
        }

        /// <summary>
        /// Crea l'engine di una modal
        /// </summary>
        public static ModalEngineBase CreateModal( string itemName, AbstractModalEntity businessEntity = null)
        {
            // Modals are not resolved through the per-user menu lookup but from the available
            // modal items. The first item whose Name equals itemName exactly and whose IsEnabled
            // is true is used; an absent or disabled item gives null and is rejected on the next
            // line.
            var menuInfo = AppConfig.GetAvailableModalItem().FirstOrDefault(a => a.Name == itemName && a.IsEnabled);

            CheckMenuItemConfig(itemName, menuInfo);

            return CreateModal(menuInfo, businessEntity);
        }

        /// <summary>
        /// Crea l'engine della modal
        /// </summary>
        public static ModalEngineBase CreateModal( MenuItemConfig menuInfo, AbstractModalEntity entity = null)
        {
            ModalEngineBase engine = null;
            ModalConfig config = AppConfig.GetModalConfig(menuInfo.Name);
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (ModalEngineBase)TypeHelper.CreateNonPublic(typeof(ModalEngineBase).AssemblyQualifiedName, menuInfo.Name);
            else
                engine = (ModalEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            if( entity != null)
                engine.SetEntity(entity);

            return engine;
        }

        /// <summary>
        /// Creazione engine di una card attiva
        /// </summary>
        public static ActiveCardEngineBase CreateActiveCard(string itemName, AbstractActiveCardEntity businessEntity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateActiveCard(menuInfo, businessEntity);
        }

        /// <summary>
        /// Crea l'engine di una card attiva
        /// </summary>
        public static ActiveCardEngineBase CreateActiveCard( MenuItemConfig menuInfo, AbstractActiveCardEntity entity = null)
        {
            ActiveCardEngineBase engine;
            // Like the card overload, and unlike the others, the active card engine is created
            // with config.ItemName.
            ActiveCardConfig config = AppConfig.GetActiveCardConfig(menuInfo.Name);

            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (ActiveCardEngineBase)TypeHelper.CreateNonPublic(typeof(ActiveCardEngineBase).AssemblyQualifiedName, config.ItemName);
            else
                engine = (ActiveCardEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, config.ItemName);

            engine.SetEngineConfig(config);
            // SetBusinessEntity is called even when entity is null, whereas the other overloads
            // skip the call for a null entity.
            engine.SetBusinessEntity(entity);
            engine.MenuItemInfo = menuInfo;

            return engine;
        }

        /// <summary>
        /// Creazione engine di una dataview
        /// </summary>
        public static DataViewEngineBase CreateDataView(string itemName, AbstractDataViewEntity businessEntity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateDataView(menuInfo, businessEntity);
        }
        /// <summary>
        /// Crea l'engine della dataview
        /// </summary>
        public static DataViewEngineBase CreateDataView( MenuItemConfig menuInfo, AbstractDataViewEntity entity = null)
        {
            DataViewEngineBase engine = null;
            // The data view config comes from AppConfigEngine, while the other kinds read theirs
            // from AppConfig.
            DataViewConfig config = AppConfigEngine.GetDataViewConfig(menuInfo.Name);
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (DataViewEngineBase)TypeHelper.CreateNonPublic(typeof(DataViewEngineBase).AssemblyQualifiedName, menuInfo.Name);
            else
                engine = (DataViewEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            if( entity != null)
                engine.SetEntity(entity);

            return engine;
        }

        /// <summary>
        /// Creazione engine di una rpt
        /// </summary>
        public static ReportEngineBase CreateReport(string itemName, AbstractReportEntity businessEntity = null)
        {
            // Same per-user resolution and null check as the other name overloads.
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateReport(menuInfo, businessEntity);
        }
        /// <summary>
        /// Crea l'engine della report
        /// </summary>
        public static ReportEngineBase CreateReport( MenuItemConfig menuInfo, AbstractReportEntity entity = null)
        {
            ReportConfig config = AppConfig.GetReportConfig(menuInfo.Name);
            ReportEngineBase engine = null;
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (ReportEngineBase)TypeHelper.CreateNonPublic(typeof(ReportEngineBase).AssemblyQualifiedName, menuInfo.Name);
            else
                engine = (ReportEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            if (entity != null )
                engine.SetEntity(entity);

            return engine;
        }

        /// <summary>
        /// Creazione engine di una DataList
        /// </summary>
        public static DataListEngine CreateDataList(string itemName)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateDataList(menuInfo);
        }
        /// <summary>
        /// Crea l'engine della DataList
        /// </summary>
        public static DataListEngine CreateDataList(MenuItemConfig menuInfo)
        {
            // DataList has no entity parameter, and the engine is fully set up once config and
            // menu item are assigned.
            DataListConfig config = AppConfig.GetDataListConfig(menuInfo.Name);
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            DataListEngine engine;
            // The DataListEngine type is always used; EngineQualifiedName is not consulted for
            // data lists.
            engine = (DataListEngine)TypeHelper.CreateNonPublic(typeof(DataListEngine).AssemblyQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            return engine;
        }
    
        /// <summary>
        /// Creazione engine di una DataQuery
        /// </summary>
        public static DataQueryEngineBase CreateDataQuery(string itemName, DataQueryEntity entity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateDataQuery(menuInfo, entity);
        }
        /// <summary>
        /// Crea l'engine della DataQuery
        /// </summary>
        public static DataQueryEngineBase CreateDataQuery(MenuItemConfig menuInfo, DataQueryEntity entity = null)
        {
            // The data query, pivot data query and Excel data query overloads share one pattern:
            // config by name, the optional timeout, then the base engine type, which is always
            // used.
            DataQueryConfig config = AppConfig.GetDataQueryConfig(menuInfo.Name);
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            DataQueryEngineBase engine;
            // EngineQualifiedName is not read here, so a data query item always gets a
            // DataQueryEngineBase.
            engine = (DataQueryEngineBase)TypeHelper.CreateNonPublic(typeof(DataQueryEngineBase).AssemblyQualifiedName, menuInfo.Name);

            // Entity is assigned directly rather than guarded, so a null argument leaves Entity
            // null on the new engine.
            engine.Entity = entity;
            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            return engine;
        }

        /// <summary>
        /// Creazione engine di una PivotDataQuery
        /// </summary>
        public static PivotDataQueryEngineBase CreatePivotDataQuery(string itemName, PivotDataQueryEntity entity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreatePivotDataQuery(menuInfo, entity);
        }
        /// <summary>
        /// Crea l'engine della PivotDataQuery
        /// </summary>
        public static PivotDataQueryEngineBase CreatePivotDataQuery(MenuItemConfig menuInfo, PivotDataQueryEntity entity = null)
        {
            PivotDataQueryConfig config = AppConfig.GetPivotDataQueryConfig(menuInfo.Name);
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            PivotDataQueryEngineBase engine;
            // As with data queries, the base type is always used and the entity is assigned even
            // when it is null.
            engine = (PivotDataQueryEngineBase)TypeHelper.CreateNonPublic(typeof(PivotDataQueryEngineBase).AssemblyQualifiedName, menuInfo.Name);

            engine.Entity = entity;
            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            return engine;
        }

        /// <summary>
        /// Creazione engine di una ExcelDataQuery
        /// </summary>
        public static ExcelDataQueryEngineBase CreateExcelDataQuery(string itemName, ExcelDataQueryEntity entity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateExcelDataQuery(menuInfo, entity);
        }
        /// <summary>
        /// Crea l'engine della ExcelDataQuery
        /// </summary>
        public static ExcelDataQueryEngineBase CreateExcelDataQuery(MenuItemConfig menuInfo, ExcelDataQueryEntity entity = null)
        {
            ExcelDataQueryConfig config = AppConfig.GetExcelDataQueryConfig(menuInfo.Name);
            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            ExcelDataQueryEngineBase engine;
            // Same fixed-type creation as the other data query kinds, here for the Excel variant.
            engine = (ExcelDataQueryEngineBase)TypeHelper.CreateNonPublic(typeof(ExcelDataQueryEngineBase).AssemblyQualifiedName, menuInfo.Name);

            engine.Entity = entity;
            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            return engine;
        }   

        /// <summary>
        /// Creazione engine di una widget
        /// </summary>
        public static WidgetEngineBase CreateWidgetEngine(string itemName, AbstractWidgetEntity businessEntity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateWidgetEngine(menuInfo, businessEntity);
        }
        /// <summary>
        /// Crea l'engine di una widget
        /// </summary>
        public static WidgetEngineBase CreateWidgetEngine( Pellarex.EstroAF.Core.MenuItemConfig menuInfo, AbstractWidgetEntity entity = null)
        {
            // Widget engines follow the common pattern: config by name, the optional timeout, a
            // custom or base type, then the optional entity.
            WidgetConfig config = AppConfig.GetWidgetConfig(menuInfo.Name);
            WidgetEngineBase engine = null;

            if ( menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (WidgetEngineBase)TypeHelper.CreateNonPublic(typeof(WidgetEngineBase).AssemblyQualifiedName, menuInfo.Name);
            else
                engine = (WidgetEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            if (entity != null )
                engine.SetEntity(entity);

            return engine;
        }
        
        
        /// <summary>
        /// Creazione engine di una wizard
        /// </summary>
        public static WizardEngineBase CreateWizard(string itemName, AbstractWizardEntity businessEntity = null)
        {
            MenuItemConfig menuInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            CheckMenuItemConfig(itemName, menuInfo);

            return CreateWizard(menuInfo, businessEntity);
        }
        /// <summary>
        /// Crea l'engine di una wizard
        /// </summary>
        public static WizardEngineBase CreateWizard( Pellarex.EstroAF.Core.MenuItemConfig menuInfo, AbstractWizardEntity entity = null)
        {
            // Wizard engines follow the same pattern as widgets, with WizardEngineBase as the
            // default type.
            WizardConfig config = AppConfig.GetWizardConfig(menuInfo.Name);
            WizardEngineBase engine = null;

            if (menuInfo.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuInfo.CommandTimeout;

            if (string.IsNullOrEmpty(menuInfo.EngineQualifiedName))
                engine = (WizardEngineBase)TypeHelper.CreateNonPublic(typeof(WizardEngineBase).AssemblyQualifiedName, menuInfo.Name);
            else
                engine = (WizardEngineBase)TypeHelper.CreateNonPublic(menuInfo.EngineQualifiedName, menuInfo.Name);

            engine.Config = config;
            engine.MenuItemInfo = menuInfo;

            if (entity != null )
                engine.SetEntity(entity);

            return engine;
        }
      
        /// <summary>
        /// Crea un engine del tipo indicato
        /// </summary>
        public static T CreateEngine<T>(string itemName, AbstractBindableEntity entity = null) where T : CommonBusinessBase
        {
            var menuItemInfo = AppConfigEngine.GetMenuItem(itemName, UserContext.Current.User);
            T engine = null;
            // The check throws for an item that cannot be resolved, so the switch below always has
            // a non-null menuItemInfo.
            CheckMenuItemConfig(itemName, menuItemInfo);

            // Each creator is called with menuItemInfo only. The entity is then cast to that
            // kind's entity type and set, so an entity of the wrong kind throws
            // InvalidCastException after the engine has already been built.
            switch (menuItemInfo.Type)
            {
                // Card and CardOneRow items share the card engine path.
                case ItemType.Card:
                case ItemType.CardOneRow:
                    var pCardEngine = (CardEngineBase)CreateCardEngine(menuItemInfo);
                    // "as T" gives null instead of throwing when the built engine is not a T, so
                    // the method can return null even though an engine was created.
                    engine = pCardEngine as T;

                    if (entity != null)
                        pCardEngine.SetBusinessEntity((AbstractCardEntity)entity);
                    break;

                case ItemType.ActionView:
                    var pActionViewEngine = (ActionViewEngineBase)CreateActionView(menuItemInfo);
                    engine = pActionViewEngine as T;

                    if (entity != null)
                        pActionViewEngine.SetEntity((AbstractActionViewEntity)entity);
                    break;

                case ItemType.DataView:
                    var pDataViewEngine = (DataViewEngineBase)CreateDataView(menuItemInfo);
                    engine = pDataViewEngine as T;

                    if (entity != null)
                        pDataViewEngine.SetEntity((AbstractDataViewEntity)entity);
                    break;

                case ItemType.Report:
                    var pReportEngine = (ReportEngineBase)CreateReport(menuItemInfo);
                    engine = pReportEngine as T;

                    if (entity != null)
                        pReportEngine.SetEntity((AbstractReportEntity)entity);
                    break;

                case ItemType.ActiveCard:
                    var pCardActiveEngine = (ActiveCardEngineBase)CreateActiveCard(menuItemInfo);
                    engine = pCardActiveEngine as T;

                    if (entity != null)
                        pCardActiveEngine.SetBusinessEntity((AbstractActiveCardEntity )entity);
                    break;

                case ItemType.Modal:
                    var pModalEngine = (ModalEngineBase)CreateModal(menuItemInfo);
                    engine = pModalEngine as T;

                    if (entity != null)
                        pModalEngine.SetEntity((AbstractModalEntity)entity);
                    break;
              
                case ItemType.Wizard:
                    var pWizardEngine = (WizardEngineBase)CreateWizard(menuItemInfo);
                    engine = pWizardEngine as T;

                    if (entity != null)
                        pWizardEngine.SetEntity((AbstractWizardEntity)entity);
                    break;
            
                case ItemType.DataQuery:
                    var pQueryEngine = (DataQueryEngineBase)CreateDataQuery(menuItemInfo);
                    engine = pQueryEngine as T;
                    break;
                // For PivotDataquery, and for any item type without a case here, engine stays null
                // and null is returned.
                case ItemType.PivotDataquery:
                    break;
            }

            return engine;
        }

        /// <summary>
        /// Crea un servizio WS
        /// </summary>
        public static IWSEngine CreateWSService(string serviceName, int timeOut)
        {
            // A missing or disabled service throws inside CheckWSConfig before the timeout is
            // touched or any engine is created.
            WSConfig config = AppConfig.GetWSConfig(serviceName);
            CheckWSConfig(serviceName, config);

            int operationTimeOut = timeOut;

            // Only 0 is replaced by 60; any other value, negative ones included, is used as given.
            // E.g. timeOut 0 gives 60, and timeOut 30 gives 30.
            if (operationTimeOut == 0)
                operationTimeOut = 60;

            // Unlike the menu item overloads, this method always overwrites the command timeout of
            // the current user context.
            UserContext.Current.DatabaseInfo.CommandTimeOut = operationTimeOut;

            // The engine type is fixed to WSEngine, created with a null argument and used through
            // IWSEngine.
            IWSEngine engine = (IWSEngine)TypeHelper.CreateNonPublic(typeof(WSEngine).AssemblyQualifiedName, null);

            engine.Config = config;
            // The effective timeout is also written onto the config object now held by the engine,
            // so both timeouts carry the same value.
            engine.Config.OperationTimeOut = operationTimeOut;
            
            return engine;
        }
        #endregion

        #region Funzioni private
        /// <summary>
        /// Controllo della configurazione di una voce di menu
        /// </summary>
        private static void CheckMenuItemConfig(string itemName, MenuItemConfig config)
        {
            // A null config is the only rejected case; every menu item overload depends on this
            // check having passed.
            if (config == null)
            {
                // On this path config is null, so the message subject is always itemName. The
                // current user is attached as extra info for diagnosis.
                var ex = new CreateItemException(config?.Description ?? itemName, "non può essere creato.\nControllare la licenza oppure i permessi utente");
                ex.AddInfo("UserName", UserContextCore.Current.User);
                throw ex;
            }
        }

        /// <summary>
        /// Controllo della configurazione di un servizio WS
        /// </summary>
        private static void CheckWSConfig(string serviceName, WSConfig config)
        {
            // A missing config and a disabled one both raise WSServiceException naming
            // serviceName, but with different messages.
            if (config == null)
            {
                throw new WSServiceException(serviceName, "non può essere creato.\nControllare che il servizio sia configurato correttamente e che siano presenti i moduli Connettore a Servizi e Strumenti di Personalizzazione (SDP)");
            }
            else
            {
                if (!config.Enabled)
                    throw new WSServiceException(serviceName, "servizio disabilitato");
            }
        }
        #endregion
    }
}
