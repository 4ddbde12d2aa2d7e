/*
 * Service layer for widgets: configuration lookup, paged query results, action execution through a
 * widget engine, and the widget gallery and selection through CoreEngine.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    public class WidgetService
    {
        #region Methods

        public WidgetConfig GetConfig(string widgetName)
        {
            return AppConfigEngine.GetWidgetConfig(widgetName);
        }

        /// <summary>
        /// The query is looked up by queryName. Its SQL, primary key and ordering drive
        /// PagerEngine, and the page result is attached to PagedData through the explicit
        /// IPagedData interface.
        /// </summary>
        public PagedData GetPagedData(string widgetName, string queryName, int page, DataParameters parameters)
        {
            EngineSqlConfig sqlConfig = AppConfigEngine.GetEngineSqlConfig(queryName);
            PagerResult result = new PagerEngine(sqlConfig.Sql, sqlConfig.PrimaryKeyName, sqlConfig.OrderBy).GetPageCore(page, parameters);
            PagedData value = new PagedData(queryName, sqlConfig.TableName, parameters);
            ((IPagedData)value).SetPagerResult(result);
            return value;
        }

        public ResultEntity ExecuteAction(string widgetName, string actionName, AbstractWidgetEntity entity)
        {
            try
            {
                WidgetEngineBase engine = EngineFactory.CreateWidgetEngine(widgetName, entity);
                MessageList list = new MessageList();
                engine.ExecuteCheckEntity(list);
                // Errors or warnings both stop the action and roll back the entity. Unlike the
                // data-view path, no TempTableEngine.Update runs before the check.
                if (list.HasErrors || list.HasWarnings)
                {
                    TempTableEngine.RollbackAddNew(entity);
                    return new ResultEntity(list);
                }

                return engine.ExecuteAction(actionName);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(entity);
                // Rolls back, then rethrows with the original stack.
                throw;
            }
        }

        public List<WidgetConfig> GetWidgetGallery(string itemName)
        {
            return new CoreEngine().GetWidgetGallery(itemName);
        }

        public bool SaveWidgetSelection(string itemName, List<string> selectedWidgets)
        {
            return new CoreEngine().UpdateWidgetSelection(itemName, selectedWidgets);
        }
        #endregion
    }
}
